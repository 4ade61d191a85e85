using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A card pile (a hand pile such as "2star" or a shop pile such as "sstar") shown as a stack of up
/// to four copies of its sprite, each one SPACING_INSIDE_PILES further along transform.right. The
/// return card "sreturn" is no pile and shows just itself.
/// </summary>
public class StackableCards : MonoBehaviour, Wiggle, MoveCardWaypoint
{
    private const int MAX_SHOWN = 4;

    private Control control;
    private SpriteRenderer spriteRenderer;
    private SpriteRenderer[] copies;
    private bool isPile;
    private bool stackingEnabled;

    void Start()
    {
        control = FindObjectOfType<Control>();
        spriteRenderer = GetComponent<SpriteRenderer>();
        isPile = char.IsDigit(name[0]) || BoardData.getPrice(name) != -1;
        // Hand piles stack from the start; shop piles once the shop has opened.
        stackingEnabled = char.IsDigit(name[0]);

        // The pile's own sprite is the first card; the copies are the ones after it.
        copies = new SpriteRenderer[isPile ? MAX_SHOWN - 1 : 0];
        for (int i = 0; i < copies.Length; i++)
        {
            GameObject copy = new GameObject(name + "_stack" + (i + 1));
            copy.transform.SetParent(transform);
            copy.transform.position = transform.position;
            copy.transform.rotation = transform.rotation;
            copy.transform.localScale = Vector3.one;
            copies[i] = copy.AddComponent<SpriteRenderer>();
        }
        updateSprite();
    }

    void Update()
    {
        if (!isPile)
        {
            return;
        }
        int shown = Mathf.Min(control.cardPiles.peekACard(name), MAX_SHOWN);
        spriteRenderer.enabled = shown > 0;
        for (int i = 0; i < copies.Length; i++)
        {
            copies[i].enabled = i + 1 < shown;
            copies[i].sortingLayerName = spriteRenderer.sortingLayerName;
            copies[i].sortingOrder = spriteRenderer.sortingOrder + i + 1;
            copies[i].transform.rotation = transform.rotation;
            copies[i].transform.position = Vector3.MoveTowards(copies[i].transform.position, copyPosition(i), 0.065f * control.deltaWithScale);
        }
    }

    /// <summary>
    /// Spread out, a copy sits one spacing per card further along the pile; gathered, it sits under
    /// the top card.
    /// </summary>
    private Vector3 copyPosition(int i)
    {
        if (!stackingEnabled)
        {
            return transform.position;
        }
        return transform.position + transform.right * DynamicPlayerHand.SPACING_INSIDE_PILES * (i + 1);
    }

    public void setStackingEnabled(bool enabled)
    {
        stackingEnabled = enabled;
    }

    public bool doneAnimating()
    {
        for (int i = 0; i < copies.Length; i++)
        {
            if (copies[i].transform.position != copyPosition(i))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// The copies take the sprite the pile's own renderer shows now.
    /// </summary>
    public void updateSprite()
    {
        foreach (SpriteRenderer copy in copies)
        {
            copy.sprite = spriteRenderer.sprite;
        }
    }

    /// <summary>
    /// A card flying here lands on top of the stack for the pile's absolute count, which MoveCard
    /// raises before the flight.
    /// </summary>
    public PosAndRot GetWaypoint()
    {
        Vector3 pos = transform.position;
        if (isPile && stackingEnabled)
        {
            int onTop = Mathf.Max(0, Mathf.Min(control.cardPiles.getAbsolute(name), MAX_SHOWN) - 1);
            pos += transform.right * DynamicPlayerHand.SPACING_INSIDE_PILES * onTop;
        }
        return new PosAndRot { pos = pos, rot = transform.rotation };
    }

    /// <summary>
    /// A player's digit followed by a power-up that can be used from the hand, such as "2star".
    /// </summary>
    public static bool IsExtendablePowerup(string name)
    {
        if (name.Length < 2 || !char.IsDigit(name[0]))
        {
            return false;
        }
        string powerup = name.Substring(1);
        return powerup == "redmushroom" || powerup == "bluemushroom" || powerup == "fireflower" || powerup == "star" || powerup == "blooper";
    }

    /// <summary>
    /// The card slides out of the hand and back, and only then is the click sent. Input waits while
    /// it slides.
    /// </summary>
    public void InitiateClick()
    {
        StartCoroutine(extendCard());
    }

    private IEnumerator extendCard()
    {
        InputAllowed.extendingCard = true;
        float offset = 0f;
        float goal = 1f;
        while (true)
        {
            float next = Mathf.MoveTowards(offset, goal, 0.05f * control.deltaWithScale);
            // Moved by the change only, so the hand can still place the pile at the same time.
            transform.position += transform.up * (next - offset);
            offset = next;
            if (offset == goal)
            {
                if (goal == 0f)
                {
                    break;
                }
                goal = 0f;
            }
            yield return null;
        }
        InputAllowed.extendingCard = false;
        control.click(name);
    }

    private void OnMouseUpAsButton()
    {
        if (!InputAllowed.inputAllowed())
        {
            return;
        }
        if (IsExtendablePowerup(name))
        {
            InitiateClick();
        }
        else
        {
            control.click(name);
        }
    }

    public void wiggle()
    {
        StartCoroutine(wiggleCard());
    }

    /// <summary>
    /// The same damped swing as the dice and the arrows, turned by the change each frame so the
    /// pile's own rotation is kept.
    /// </summary>
    private IEnumerator wiggleCard()
    {
        float totalDuration = 1f;
        float maxAngle = 15f;
        float wiggleSpeed = 5f;
        float elapsedTime = 0f;
        float lastAngle = 0f;

        while (elapsedTime < totalDuration)
        {
            float t = elapsedTime / totalDuration;
            float angle = Mathf.Sin(t * Mathf.PI * wiggleSpeed) * maxAngle * (1 - t);
            transform.localRotation = transform.localRotation * Quaternion.Euler(0f, 0f, angle - lastAngle);
            lastAngle = angle;
            elapsedTime += Time.deltaTime;
            yield return null;
        }
        transform.localRotation = transform.localRotation * Quaternion.Euler(0f, 0f, -lastAngle);
    }
}
