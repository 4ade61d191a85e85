/*
 * Animates one player's board piece: a sliding offset so pieces sharing a space sit side by side,
 * a sine-based hop while the piece moves or jumps, upside-down orientation for pieces above y = 0,
 * facing from horizontal motion, draw order from height, halo effects and a decaying wiggle. Start
 * resolves the child chain dynam → hop → <playerNum>piece and reads character, sprite and space
 * data from the scene's Control, which Update then consults every frame. setMoving and doJumpType
 * start and shape hops, and done() reports when every motion has settled. A small
 * RendererExtensions class counts which corners of a RectTransform land on screen.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class PlayerPiece : MonoBehaviour, Wiggle
{
    /// <summary>
    /// Found in Start with FindObjectOfType; supplies player data, space occupancy, character
    /// sprites and the scaled frame step deltaWithScale used by the slide, halo and shine
    /// animations.
    /// </summary>
    Control control;

    [SerializeField] public int playerNum;

    /// <summary>
    /// Hierarchy is dynam (side-by-side offset on a shared space) → hop (vertical hop offset) →
    /// flip (the sprite, rotated and wiggled), so each animation writes a different transform and
    /// they never overwrite each other.
    /// </summary>
    Transform dynam;
    public Transform hop;
    Transform flip;
    public Transform shineRot;
    public Transform shinePos;
    public SpriteRenderer shineRenderer;

    /// <summary>
    /// When set, Update keeps the shine drawn above the piece and spins it each frame.
    /// </summary>
    public bool rotateShine;

    public SpriteRenderer mainSpriteRenderer;

    public PieceCountdown pieceCountdown;

    bool moving;

    /// <summary>
    /// Flip's world x at the end of the previous frame; the difference from the current x gives the
    /// per-frame horizontal motion used for facing.
    /// </summary>
    float startX;


    public bool shouldAllowFaceDirection;

    enum Direction {left, right};
    /// <summary>
    /// Rotation for pieces at or below y = 0 (up) and for pieces above it (down, turned 180° about
    /// z); faceDirection compares against up to decide which way flipX means left.
    /// </summary>
    static Quaternion up = Quaternion.Euler(new Vector3(0, 0, 0));
    static Quaternion down = Quaternion.Euler(new Vector3(0, 0, 180));
    static Vector3 zero = new Vector3(0, 0, 0);

    /// <summary>
    /// Recomputed every Update by comparing dynam's position before and after its slide step.
    /// </summary>
    public bool isDynamMoving;

    /// <summary>
    /// Set by doJumpType and cleared by Update when a hop arc reaches π, so at most one jump type
    /// applies per arc.
    /// </summary>
    public bool jumpLock;

    /// <summary>
    /// Hop phase in radians; one arc runs from 0 to π and the height follows |sin(time)|.
    /// </summary>
    float time;
    /// <summary>
    /// blendFactor moves at this many units per second, so swinging from -1 to 1 takes 2 / 5 = 0.4
    /// s.
    /// </summary>
    public const float transitionSpeed = 5f; // higher, faster


    /// <summary>
    /// True only when the piece is not moving, its hop sits exactly at height 0, no jump is pending
    /// and the side-by-side slide has finished.
    /// </summary>
    public bool done()
    {
        // Exact float comparison works because Update writes height 0 exactly when it resets time
        // to 0 (sin 0 = 0).
        bool hopCheck = hop.transform.localPosition.y == 0;
        bool jumpCheck = !isJumping && !jumpLock;
        return !moving && hopCheck && jumpCheck && !isDynamMoving;
    }

    bool isJumping;

    /// <summary>
    /// Starting sets isJumping and moving and drops any stale jumpLock; stopping clears both flags
    /// but lets the current arc finish, since Update keeps hopping while the height is non-zero.
    /// </summary>
    public void setMoving(bool m)
    {
        if (m)
        {
            isJumping = true;
            jumpLock = false;
            moving = true;
        }
        else
        {
            isJumping = false;
            moving = false;
            // Mirrors a rising phase onto the falling half: |sin(π − t)| equals |sin t|, so the
            // height is unchanged but the arc now descends, e.g. time 0.5 becomes about 2.64,
            // leaving only 0.5 radians before landing.
            if (time >= 0 && time < Mathf.PI / 2)
            {
                time = Mathf.PI - time;
            }
        }
    }

    public float jumpMultiplier = 1f;
    /// <summary>
    /// Ignored while a jump is already locked; otherwise locks and raises the height multiplier to
    /// 1.9 (fullHeight) or 1.4 (halfHearted). A value matching neither case still sets the lock but
    /// keeps the current multiplier.
    /// </summary>
    public void doJumpType(JumpType jt)
    {
        if (jumpLock)
        {
            return;
        }
        jumpLock = true;
        switch (jt)
        {
            case JumpType.fullHeight:
                jumpMultiplier = 1.9f;
                break;
            case JumpType.halfHearted:
                jumpMultiplier = 1.4f;
                break;
        }
    }

    float characterHopHeight = 1f;
    float characterHopSpeed = 10f;
    /// <summary>
    /// Peak hop height is characterHopHeight × jumpMultiplier and one arc lasts π /
    /// characterHopSpeed seconds, e.g. Mario: 0.65 high, π/10 ≈ 0.31 s per hop. A character not
    /// listed keeps the defaults 1 and 10.
    /// </summary>
    private void setCharacterHopHeightAndSpeed()
    {
        CharacterChoices c = control.playerData[playerNum].character;
        switch(c)
        {
            case CharacterChoices.Peach:
                characterHopHeight = 0.35f;
                characterHopSpeed = 9f;
                break;
            case CharacterChoices.Toad:
                characterHopHeight = 0.45f;
                characterHopSpeed = 8f;
                break;
            case CharacterChoices.Luigi:
                characterHopHeight = 0.55f;
                characterHopSpeed = 11f;
                break;
            case CharacterChoices.Mario:
                characterHopHeight = 0.65f;
                characterHopSpeed = 10f;
                break;
            case CharacterChoices.Scat:
                characterHopHeight = 0.75f;
                characterHopSpeed = 12f;
                break;
        }
    }

    /// <summary>
    /// Order matters: flip and shineRenderer must be found before setFlip writes
    /// shineRenderer.flipY, and control must be set before the dynam position, hop settings and
    /// sprite are read from it.
    /// </summary>
    void Start()
    {
        control = (Control)FindObjectOfType(typeof(Control));

        dynam = transform.Find("dynam");
        hop = dynam.transform.Find("hop");
        // The sprite child is named from playerNum, e.g. "2piece" for player 2.
        flip = hop.transform.Find(playerNum.ToString() + "piece");
        pieceCountdown = flip.transform.Find("countdown").GetComponent<PieceCountdown>();

        shineRot = hop.transform.Find("shineRot");
        shinePos = shineRot.transform.Find("shinePos");
        shineRenderer = (SpriteRenderer)shinePos.GetComponent(typeof(SpriteRenderer));
        shineRenderer.enabled = false;

        mainSpriteRenderer = (SpriteRenderer)flip.GetComponent(typeof(SpriteRenderer));
        setFlip();
        mainSpriteRenderer.sortingOrder = getSortingOrder();

        // Snaps the offset at once; afterwards Update only slides toward the computed position.
        dynam.localPosition = calculateDynamPosition();

        startX = flip.transform.position.x;

        setCharacterHopHeightAndSpeed();

        // The character enum's integer value indexes control.characterSprites.
        mainSpriteRenderer.sprite = control.characterSprites[(int)control.playerData[playerNum].character];
    }

    public void createHalo()
    {
        StartCoroutine(startHalo());
    }
    /// <summary>
    /// Spawns a halo on flip at double size, shrinks it to size 1 while fading in, then fades out
    /// and destroys it. At 0.05 and 0.04 per deltaWithScale unit, the shrink takes 20 units and
    /// ends near alpha 0.8, and the fade-out takes another 20.
    /// </summary>
    IEnumerator startHalo()
    {
        GameObject halo = Instantiate(control.haloObject, flip);
        SpriteRenderer haloRenderer1 = (SpriteRenderer)halo.transform.Find("Top").GetComponent(typeof(SpriteRenderer));
        SpriteRenderer haloRenderer2 = (SpriteRenderer)halo.transform.Find("Bottom").GetComponent(typeof(SpriteRenderer));
        // flipX is copied once at spawn; later facing changes are not followed.
        haloRenderer1.flipX = mainSpriteRenderer.flipX;
        haloRenderer2.flipX = mainSpriteRenderer.flipX;
        halo.transform.localScale = new Vector3(2, 2, 1);

        haloRenderer1.color = new Color(1, 1, 1, 0);
        haloRenderer2.color = new Color(1, 1, 1, 0);

        int sortingOrder = getSortingOrder();
        // Top is drawn just behind the piece and Bottom just in front, so the halo encircles the
        // sprite.
        haloRenderer1.sortingOrder = sortingOrder - 1;
        haloRenderer2.sortingOrder = sortingOrder + 1;

        float alpha = 0;

        while(halo.transform.localScale.x > 1)
        {
            halo.transform.localScale += new Vector3(-0.05f, -0.05f, 0) * control.deltaWithScale;
            alpha += 0.04f * control.deltaWithScale;
            haloRenderer2.color = new Color(1, 1, 1, alpha);
            haloRenderer1.color = new Color(1, 1, 1, alpha);
            yield return null;
        }
        while(alpha > 0)
        {
            alpha += -0.04f * control.deltaWithScale;
            haloRenderer2.color = new Color(1, 1, 1, alpha);
            haloRenderer1.color = new Color(1, 1, 1, alpha);
            yield return null;
        }
        Destroy(halo);
    }

    public void destroyHalo(bool fromBlooper=false)
    {
        StartCoroutine(endHalo(fromBlooper));
    }
    /// <summary>
    /// Uses the dark halo prefab when triggered by a blooper. The halo grows by 0.1 while losing
    /// 0.03 alpha per deltaWithScale unit, so it vanishes after about 33 units at roughly 4.3 times
    /// its starting size.
    /// </summary>
    IEnumerator endHalo(bool fromBlooper)
    {
        GameObject halo;
        if (fromBlooper)
        {
            halo = Instantiate(control.haloDarkObject, flip);
        }
        else
        {
            halo = Instantiate(control.haloObject, flip);
        }
        // Detached so the expanding halo stays where the piece was instead of following it.
        halo.transform.SetParent(null);
        SpriteRenderer haloRenderer1 = (SpriteRenderer)halo.transform.Find("Top").GetComponent(typeof(SpriteRenderer));
        SpriteRenderer haloRenderer2 = (SpriteRenderer)halo.transform.Find("Bottom").GetComponent(typeof(SpriteRenderer));
        haloRenderer1.flipX = mainSpriteRenderer.flipX;
        haloRenderer2.flipX = mainSpriteRenderer.flipX;

        int sortingOrder = getSortingOrder();
        haloRenderer1.sortingOrder = sortingOrder - 1;
        haloRenderer2.sortingOrder = sortingOrder + 1;

        float alpha = 1;
        halo.transform.localScale = new Vector3(1, 1, 1);

        while (alpha > 0)
        {
            halo.transform.localScale += new Vector3(0.1f, 0.1f, 0) * control.deltaWithScale;
            alpha += -0.03f * control.deltaWithScale;
            haloRenderer2.color = new Color(1, 1, 1, alpha);
            haloRenderer1.color = new Color(1, 1, 1, alpha);
            yield return null;
        }
        Destroy(halo);
    }

    /// <summary>
    /// Eased toward ±1 each frame and used as the hop's sign and scale, so after a flip change the
    /// hop shrinks through zero and reverses instead of jumping to the other side.
    /// </summary>
    float blendFactor = -1;

    void Update()
    {
        if (shouldAllowFaceDirection)
        {
            // Negative when flip moved toward +x since the last frame (face right), positive when
            // it moved toward -x (face left); zero leaves facing unchanged.
            float speed = startX - flip.transform.position.x;
            if (speed < 0)
            {
                faceDirection(Direction.right);
            }

            if(speed>0)
            {
                faceDirection(Direction.left);
            }
        }
        startX = flip.transform.position.x;

        // Orientation is only re-evaluated while the piece moves or slides, when its y can cross
        // 0.
        if(moving || isDynamMoving)
        {
            setFlip();
        }

        // getFlip is true for the upright, lower-half orientation, giving +1; the rotated
        // upper-half orientation gives -1.
        float flipDir = !getFlip() ? -1 : 1;

        blendFactor = Mathf.MoveTowards(blendFactor, flipDir, transitionSpeed * Time.deltaTime);

        // A grounded piece restarts its phase at 0, so every new hop begins at zero height and
        // rises.
        if(hop.localPosition.y == 0)
        {
            time = 0;
        }

        // The height-non-zero test lets an arc in progress finish after all flags clear.
        if (isJumping || jumpLock || isDynamMoving || hop.localPosition.y != 0)
        {
            time += Time.deltaTime * characterHopSpeed;
            // Ending an arc clears the jump lock and multiplier. Since jumpLock was just cleared,
            // only isJumping or isDynamMoving wrap the phase into another arc; otherwise time 0
            // lands the piece at height 0.
            if (time >= Mathf.PI)
            {
                jumpLock = false;
                jumpMultiplier = 1;
                if (isJumping || jumpLock || isDynamMoving)
                {
                    time = time % Mathf.PI;
                }
                else
                {
                    time = 0;
                }
            }
            float hopHeight = (blendFactor * Mathf.Abs(Mathf.Sin(time))) * characterHopHeight * jumpMultiplier;
            hop.localPosition = new Vector3(hop.localPosition.x, hopHeight, hop.localPosition.z);
        }
        else
        {
            time = 0;
        }

        // Pieces farther from y = 0 draw on top; the shine uses +2 so it stays above both the
        // piece and a halo's front ring at +1.
        int sortingOrder = getSortingOrder();
        mainSpriteRenderer.sortingOrder = sortingOrder;

        if (rotateShine)
        {
            shineRenderer.sortingOrder = sortingOrder + 2;
        }

        Vector3 prevDynamPosition = dynam.localPosition;
        // Slides 0.05 units per deltaWithScale unit toward the slot for this player's index on its
        // current space.
        dynam.localPosition = Vector3.MoveTowards(dynam.localPosition, calculateDynamPosition(), 0.05f * control.deltaWithScale);
        isDynamMoving = prevDynamPosition != dynam.localPosition;

        if (rotateShine)
        {
            // The child turns one way and its parent the other by the same amount, so the shine's
            // world angle stays fixed while any offset on shinePos swings around.
            shinePos.localEulerAngles = shinePos.localEulerAngles + new Vector3(0, 0, 1 * control.deltaWithScale);
            shineRot.localEulerAngles = shineRot.localEulerAngles - new Vector3(0, 0, 1 * control.deltaWithScale);
        }
    }

    /// <summary>
    /// flipX is inverted for a piece rotated 180°, since the rotation already mirrors left and
    /// right; flip's local scale is saved and restored around the change.
    /// </summary>
    void faceDirection(Direction d)
    {

        Vector3 prevParentScale = flip.transform.localScale;
        switch (d)
        {
            case Direction.left:
                if (flip.rotation == up)
                {
                    mainSpriteRenderer.flipX = true;
                    shineRenderer.flipX = true;
                }
                else
                {
                    mainSpriteRenderer.flipX = false;
                    shineRenderer.flipX = false;
                }
                break;
            case Direction.right:
                if (flip.rotation == up)
                {
                    mainSpriteRenderer.flipX = false;
                    shineRenderer.flipX = false;
                }
                else
                {
                    mainSpriteRenderer.flipX = true;
                    shineRenderer.flipX = true;
                }
                break;
        }
        flip.transform.localScale = prevParentScale;
    }

    /// <summary>
    /// Returns |y| × 20 rounded, e.g. y = -1.3 gives 26 and y = 0.4 gives 8.
    /// </summary>
    public int getSortingOrder()
    {
        if(transform.position.y < 0)
        {
            return Mathf.RoundToInt(transform.position.y * -20);
        }
        return Mathf.RoundToInt(transform.position.y * 20);
    }

    /// <summary>
    /// Pieces above y = 0 are turned 180° with shine flipY false; all others stay upright with
    /// flipY true, and getFlip reads that flag back as the orientation record.
    /// </summary>
    void setFlip()
    {
        if (transform.position.y > 0)
        {
            flip.rotation = down;
            shineRenderer.flipY = false;
        }
        else
        {
            flip.rotation = up;
            shineRenderer.flipY = true;
        }
    }

    public bool getFlip()
    {
        return  shineRenderer.flipY;
    }

    /// <summary>
    /// Centres the pieces on a space: slot i sits at 1.05·i − 0.525·(n − 1). For n = 3 the slots
    /// are -1.05, 0 and 1.05; a lone piece sits at 0.
    /// </summary>
    Vector3 calculateDynamPosition()
    {
        int index = control.spaceOccupancy[control.playerData[playerNum].boardPosition].IndexOf(playerNum);
        int numInSpace = control.spaceOccupancy[control.playerData[playerNum].boardPosition].Count;

        return new Vector3(1.05f, 0, 0)*index - new Vector3(0.525f, 0, 0)*(numInSpace-1);
    }

    public void wiggle()
    {
        StartCoroutine(wigglePiece());
    }

    /// <summary>
    /// Swings flip around its base angle for one second with an amplitude that decays linearly from
    /// 15° to 0, then restores the base angle; the base is 0 for upright pieces and 180 for rotated
    /// ones, read each frame.
    /// </summary>
    IEnumerator wigglePiece()
    {
        float totalDuration = 1f;
        float maxAngle = 15f;
        float wiggleSpeed = 5f;
        float elapsedTime = 0f;

        float adder = 0f;

        while (elapsedTime < totalDuration)
        {
            if (getFlip())
            {
                adder = 0;
            }
            else
            {
                adder = 180;
            }

            // sin(t·π·5) completes 2.5 full oscillations as t runs from 0 to 1, while (1 − t)
            // scales the swing down to nothing by the end.
            float t = elapsedTime / totalDuration;

            // Calculate the angle using a sine wave
            float angle = Mathf.Sin(t * Mathf.PI * wiggleSpeed) * maxAngle * (1 - t);

            // Set the rotation of the object
            flip.transform.localEulerAngles = new Vector3(0, 0, angle + adder);

            // Update elapsed time
            elapsedTime += Time.deltaTime;

            // Wait for the next frame
            yield return null;
        }

        // Ensure the object returns to its original rotation
        flip.transform.localEulerAngles = new Vector3(0, 0, adder);
    }
}

/// <summary>
/// Extension methods that judge on-screen visibility by projecting a RectTransform's four world
/// corners through a camera.
/// </summary>
public static class RendererExtensions
{
    private static int CountCornersVisibleFrom(this RectTransform rectTransform, Camera camera)
    {
        Rect screenBounds = new Rect(0f, 0f, Screen.width, Screen.height); // Screen space bounds (assumes camera renders across the entire screen)

        Vector3[] objectCorners = new Vector3[4];
        rectTransform.GetWorldCorners(objectCorners);

        int visibleCorners = 0;
        Vector3 tempScreenSpaceCorner; // Cached
        for (var i = 0; i < objectCorners.Length; i++) // For each corner in rectTransform
        {
            tempScreenSpaceCorner = camera.WorldToScreenPoint(objectCorners[i]); // Transform world space position of corner to screen space
            // Rect.Contains reads only the x and y of the screen point, so the depth from
            // WorldToScreenPoint does not affect the count.
            if (screenBounds.Contains(tempScreenSpaceCorner)) // If the corner is inside the screen
            {
                visibleCorners++;
            }
        }
        return visibleCorners;
    }

    public static bool IsFullyVisibleFrom(this RectTransform rectTransform, Camera camera)
    {
        return CountCornersVisibleFrom(rectTransform, camera) == 4; // True if all 4 corners are visible
    }


    public static bool IsVisibleFrom(this RectTransform rectTransform, Camera camera)
    {
        return CountCornersVisibleFrom(rectTransform, camera) > 0; // True if any corners are visible
    }
}
