using System.Collections;
using UnityEngine;
// The prefab for the arrows that show up for the player's options (either space option or direction option)

public class BoardArrow : MonoBehaviour , Wiggle
{
    Control control;
    Camera camera;
    SpriteRenderer spriteRenderer;
    public int myBoardSpace;
    public int myOptionNum;
    public bool readyToBeClicked;
    //sets up the arrow, gives it the proper location and size
    //then the arrow starts growing to its size
    public void Initialize(int myBoardSpace,int myOptionNum) 
    {
        control = FindObjectOfType<Control>();
        camera = GameObject.Find("Main Camera").GetComponent<Camera>();
        spriteRenderer = GetComponent<SpriteRenderer>();
        this.myBoardSpace = myBoardSpace;
        this.myOptionNum = myOptionNum;
        readyToBeClicked = false;
        transform.position = control.waypoints[myBoardSpace].position;
        // Lifts the arrow one full sprite height above the waypoint, along the camera's up
        // direction.
        transform.position += camera.transform.up * spriteRenderer.sprite.bounds.extents.y * 2;
        // The arrow copies the camera's rotation so it always faces the viewer.
        transform.rotation = camera.transform.rotation;
        transform.localScale = new Vector3 (0,0,0);
        StartCoroutine(grow());
    }
    //used to denote the desired board arrow
    public void darken()
    {
        spriteRenderer.color = new Color(.85f, .85f, .85f);
    }
    //grows the board arrow from Initialize
    public IEnumerator grow() {
        Vector3 goalSize = new Vector3(1.5f, 1.5f, 1.5f);
        // Exact equality is reached because MoveTowards lands on the goal instead of overshooting.
        while (transform.localScale != goalSize) {
            transform.localScale = Vector3.MoveTowards(transform.localScale, goalSize, 0.2f * control.deltaWithScale);
            yield return null;
        }
        // The arrow can't be clicked until it has grown to full size.
        readyToBeClicked = true;
    }
    //shrinks the board arrow into oblivion
    public IEnumerator shrink() {
        Vector3 goalSize = new Vector3(0,0,0);
        while (transform.localScale != goalSize) {
            transform.localScale = Vector3.MoveTowards(transform.localScale, goalSize, 0.2f * control.deltaWithScale);
            yield return null;
        }
        // The arrow destroys itself once it has shrunk to zero.
        Destroy(gameObject);
    }
    //ending function for processing board arrow input
    public void destroy() {
        // Stopping grow or wiggle first stops them from fighting shrink over scale and rotation.
        StopAllCoroutines();
        StartCoroutine(shrink());
    }
    //what to do when a board arrow gets clicked
    private void OnMouseDown()
    {
        // Clicks are ignored while input is blocked. The option is sent as a string such as
        // "boardarrow2".
        if (InputAllowed.inputAllowed()) {
            control.click("boardarrow" + myOptionNum);
        }
    }
    public void wiggle() {
        StartCoroutine(wiggleBoardArrow());
    }

    private IEnumerator wiggleBoardArrow()
    {
        float totalDuration = 1f; // Total duration of wiggle effect (adjust as needed)
        float maxAngle = 15f;      // Maximum wiggle angle (adjust as needed)
        float wiggleSpeed = 5f;   // Wiggle speed (adjust as needed)

        float elapsedTime = 0f;   // Elapsed time since the start of wiggle
        Quaternion startRotation = transform.localRotation; // The camera-facing rotation from Initialize

        while (elapsedTime < totalDuration)
        {
            float t = elapsedTime / totalDuration;    // Normalized time (0-1) for the wiggle duration

            // Calculate the wiggle angle using a sine wave function
            float angle = Mathf.Sin(t * Mathf.PI * wiggleSpeed) * maxAngle * (1 - t);

            // Apply the wiggle by rotating the object locally
            transform.localRotation = startRotation * Quaternion.Euler(0f, 0f, angle);

            // This uses unscaled Time.deltaTime, unlike grow and shrink, which use
            // control.deltaWithScale.
            elapsedTime += Time.deltaTime;

            yield return null;
        }

        // Reset the object's rotation to its original state
        transform.localRotation = startRotation;
    }

}
