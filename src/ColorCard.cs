/*
 * Plays one drawn color card from start to finish. Initialize places the card on the pile object
 * named after its color and starts DoColorCard. That coroutine glides the card to the camera,
 * flipping it face up a quarter of the way there. When BoardData lists options, it lays out
 * CardOption buttons in shuffled slots under a mask on the Canvas, waits for an option click,
 * slides the answer block open and marks the choice. It then writes control.correct, returns the
 * card face down to its pile and destroys itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ColorCard : MonoBehaviour
{
    [SerializeField] public Sprite[] cardBacks;
    [SerializeField] public Sprite[] blue;
    [SerializeField] public Sprite[] green;
    [SerializeField] public Sprite[] orange;
    [SerializeField] public Sprite[] pink;
    [SerializeField] public Sprite[] yellow;

    private SpriteRenderer myColorDiscardPileSpriteRenderer;

    private string myColor;
    private int myCardNum;

    private Control control;
    private SpriteRenderer spriteRenderer;

    private GameObject cardblock;

    private SpriteRenderer cardblockSpriteRenderer;

    /// <summary>
    /// Final tilt of the shown card; once the card arrives the canvas takes the same rotation, so
    /// the buttons line up with it.
    /// </summary>
    private static Quaternion rotationTarget = Quaternion.Euler(0.0f, 0.0f, 3.0f);
    /// <summary>
    /// Time into the return flight after which a card with no recorded answer sets control.correct
    /// to false.
    /// </summary>
    private const float cardEarlyTime = 0.06f;

    public CardOption[] cardOptions;

    public bool beenChosen;

    private GameObject mask;
    private new Camera camera;
    
    private GameObject canvas;

    private CanvasGroup canvasGroup;

    private CanvasGroup canvasGroupHideCompletely;
    private float totalWidth;

    public void Initialize(string color, int cardNum)
    {
        myColor = color;
        myCardNum = cardNum;
        cardblock = this.transform.Find("Cardblock").gameObject;
        cardblockSpriteRenderer = cardblock.GetComponent<SpriteRenderer>();
        // The cardblock starts hidden behind the card (order -1), while the card sorts above most
        // sprites (100) as it leaves the pile.
        cardblockSpriteRenderer.sortingOrder = -1;
        beenChosen = false;
        control = FindObjectOfType<Control>();
        camera = GameObject.Find("Main Camera").GetComponent<Camera>();
        // Needs a scene object named exactly after the color; its renderer is re-sorted while the
        // card returns to it.
        myColorDiscardPileSpriteRenderer = GameObject.Find(color).GetComponent<SpriteRenderer>();
        canvas = GameObject.Find("Canvas");
        canvasGroupHideCompletely = canvas.GetComponent<CanvasGroup>();
        this.transform.position = GameObject.Find(color).transform.position;
        this.transform.rotation = GameObject.Find(color).transform.rotation;
        spriteRenderer = this.GetComponent<SpriteRenderer>();
        spriteRenderer.sortingOrder = 100;
        switch (color)
        {
            case "blue":
                spriteRenderer.sprite = cardBacks[0];
                break;
            case "green":
                spriteRenderer.sprite = cardBacks[1];
                break;
            case "orange":
                spriteRenderer.sprite = cardBacks[2];
                break;
            case "pink":
                spriteRenderer.sprite = cardBacks[3];
                break;
            case "yellow":
                spriteRenderer.sprite = cardBacks[4];
                break;
        }
        StartCoroutine(DoColorCard());
    }

    /// <summary>
    /// Vector3.MoveTowards lands exactly on the goal, so the exact comparison ends the loop.
    /// DoColorCard stops the running instance of this coroutine before starting the next, each time
    /// the block's target changes.
    /// </summary>
    private IEnumerator PositionCardblock(Vector3 goal, float speed = 0.5f) {
        while (cardblock.transform.localPosition != goal) {
            cardblock.transform.localPosition = Vector3.MoveTowards(cardblock.transform.localPosition, goal, speed * control.deltaWithScale);
            yield return null;
        }
    }

    /// <summary>
    /// True once current is more than a quarter of the start-to-end distance away from start; going
    /// from (0,0) to (8,0), that means past x = 2.
    /// </summary>
    private bool quarterWayThere(Vector3 start, Vector3 end, Vector3 current) {
        float total = Vector3.Distance(start, end);
        return Vector3.Distance(start, current) > total / 4.0f;
    }
    
    public IEnumerator DoColorCard()
    {
        string[] options = BoardData.getCardOptions(myColor, myCardNum);
        IEnumerator positionCardBlockCoroutine = PositionCardblock(new Vector3(0.0f, BoardData.getCardblockYPos(myColor, myCardNum), 0.0f));
        // A question with no options has no answer block, so the child is destroyed and the card
        // is only shown for a read time.
        if (options.Length == 0) {
            Destroy(cardblock);
        } else {
            StartCoroutine(positionCardBlockCoroutine);
        }
        cardOptions = new CardOption[options.Length];

        if (cardOptions.Length != 0) {
            canvas.transform.rotation = Quaternion.Euler(0, 0, 0);
            mask = Instantiate(control.maskableRectangleGameObject);
            mask.GetComponent<MaskableRectangle>().Initialize(new Vector3(0.0f, 0.0f), new Vector3(0, 5), new Vector3(5, 0), new Vector3(5, 5));
            mask.transform.SetParent(canvas.transform);
            canvasGroup = mask.GetComponent<CanvasGroup>();
            for (int i = 0; i < options.Length; i++) {
                cardOptions[i] = Instantiate(control.cardOptionObject, new Vector3(0.0f, 0.0f, 0.0f), Quaternion.identity);
                cardOptions[i].Initialize(options[i], i, myColor);
                cardOptions[i].transform.SetParent(canvas.transform, true);
            }
            // Both groups are hidden so the new buttons are not seen at the origin before they are
            // laid out.
            canvasGroup.alpha = 0.0f;
            canvasGroupHideCompletely.alpha = 0.0f;
        }
        
        // Two frames pass before the rect widths are read, giving the UI a chance to update the
        // new buttons.
        yield return null;
        yield return null;

        float maxLength = 0.0f;
        for (int i = 0; i < options.Length; i++) {
            Rect rect1 = cardOptions[i].GetComponent<RectTransform>().rect;
            float width1 = rect1.width * cardOptions[i].GetComponent<RectTransform>().localScale.x;
            if (width1 > maxLength) {
                maxLength = width1;
            }
        }
        // maxLength becomes half the widest option's scaled width: a 200-unit rect at scale 0.05
        // gives 10, so maxLength is 5. It later sets the mask width, the card's offset and the
        // slide speed.
        maxLength /= 2.0f;



        float orthographicMax = Mathf.Min(camera.orthographicSize, 17.0f);
        // The card grows to 0.3 of the orthographic size, capped at 17, so the scale is 5.1 at any
        // size of 17 or more.
        float scale = orthographicMax * 0.3f;
        var goalScale = new Vector3(scale, scale, scale);
        var goalLoc = camera.transform.position;

        if (options.Length != 0) {
            // With options, the card shifts left along its tilted x axis by half the widest option
            // width in canvas scale, leaving room for the buttons beside it; z is zeroed
            // afterwards.
            goalLoc -= rotationTarget * Vector3.right * maxLength * canvas.GetComponent<RectTransform>().localScale.x;
        }


        goalLoc = new Vector3(goalLoc.x, goalLoc.y, 0.0f);

        Vector3 start = this.transform.position;
        bool didMiddle = false;
        // Goals are recomputed every frame because the camera can keep moving while the card
        // flies. The loop ends only when position, scale and rotation all match.
        while (this.transform.position != goalLoc || this.transform.localScale != goalScale || this.transform.rotation != rotationTarget)
        {
            scale = orthographicMax * 0.3f;
            goalScale = new Vector3(scale, scale, scale);
            goalLoc = camera.transform.position;
            if (options.Length != 0) {
                goalLoc -= rotationTarget * Vector3.right * maxLength * canvas.GetComponent<RectTransform>().localScale.x;
            }
            goalLoc = new Vector3(goalLoc.x, goalLoc.y, 0.0f);
            this.transform.position = Vector3.MoveTowards(this.transform.position, goalLoc, 0.5f * control.deltaWithScale);
            this.transform.localScale = Vector3.MoveTowards(this.transform.localScale, goalScale, 0.2f * control.deltaWithScale);
            this.transform.rotation = Quaternion.RotateTowards(this.transform.rotation, rotationTarget, 5.0f * control.deltaWithScale);
            // At a quarter of the flight the card flips to its face sprite, and the answer block
            // jumps in front of it (order 200) at its resting height.
            if (!didMiddle && quarterWayThere(start, goalLoc, this.transform.position)) {
                didMiddle = true;
                if (options.Length != 0) {
                    cardblockSpriteRenderer.sortingOrder = 200;
                    cardblock.transform.localPosition = new Vector3(0.0f, BoardData.getCardblockYPos(myColor, myCardNum), 0.0f);
                }
                
                switch (myColor)
                {
                    case "blue":
                        spriteRenderer.sprite = blue[myCardNum];
                        break;
                    case "green":
                        spriteRenderer.sprite = green[myCardNum];
                        break;
                    case "orange":
                        spriteRenderer.sprite = orange[myCardNum];
                        break;
                    case "pink":
                        spriteRenderer.sprite = pink[myCardNum];
                        break;
                    case "yellow":
                        spriteRenderer.sprite = yellow[myCardNum];
                        break;
                }
            }

            yield return null;
        }
        canvas.transform.rotation = rotationTarget;

        Vector3[] optionStartPositions = new Vector3[options.Length];
        Vector3[] optionGoalPositions = new Vector3[options.Length];

        if (cardOptions.Length != 0) {
            Vector3 closeLoc = new Vector3(0.0f, 0.0f, 0.0f);
            float sizeRatio = canvas.GetComponent<RectTransform>().localScale.x * orthographicMax / 17.0f;
            // The mask becomes a rectangle as wide as the widest option (maxLength * 2) and 4 *
            // sizeRatio tall per option, with y running downward.
            mask.GetComponent<MaskableRectangle>().Initialize(new Vector3(0.0f, 0.0f), new Vector3(0, -sizeRatio * 4 * options.Length), new Vector3(maxLength * 2, 0.0f), new Vector3(maxLength * 2, -sizeRatio * 4 * options.Length));
            mask.GetComponent<MaskableRectangle>().enabled = false;
            mask.GetComponent<MaskableRectangle>().enabled = true;
            // Offsetting by the sprite's extents, rotated by the tilt and multiplied by the card
            // scale, puts the mask corner at the card's top right.
            mask.transform.position = this.transform.position + rotationTarget * this.spriteRenderer.sprite.bounds.extents * scale;

            Vector3[] shuffled = new Vector3[options.Length];
            for (int i = 0; i < options.Length; i++) {
                // Slots are spaced 4 * sizeRatio apart going down: slot 0 at 0, slot 1 at
                // -4*sizeRatio, and so on.
                shuffled[i] = closeLoc + Vector3.up * (-i * 4 * sizeRatio);
            }

            // Fisher-Yates Shuffle Repositions
            for (int i = 0; i < shuffled.Length; i++) {
                // Shuffling the slots rather than the options keeps index 0 as the correct answer
                // while its place on screen varies.
                Vector3 temp = shuffled[i];
                int randomIndex = UnityEngine.Random.Range(i, shuffled.Length);
                shuffled[i] = shuffled[randomIndex];
                shuffled[randomIndex] = temp;
            }
            for (int i = 0; i < options.Length; i++){
                cardOptions[i].transform.SetParent(mask.transform);
                cardOptions[i].transform.localPosition = shuffled[i];
                Rect rect = cardOptions[i].GetComponent<RectTransform>().rect;
                float width = rect.width;
                optionGoalPositions[i] = cardOptions[i].transform.localPosition;
                // Each button starts left of its slot by its rect width divided by the
                // orthographic size, then slides right into place.
                cardOptions[i].transform.localPosition -= Vector3.right * (width / camera.orthographicSize);
                optionStartPositions[i] = cardOptions[i].transform.localPosition;
            }

            canvasGroupHideCompletely.alpha = 1.0f;
            float interp = 0.0f;
            // interp grows by deltaWithScale / maxLength per frame, so wider options slide in more
            // slowly. The value 1 is applied before the break, so the buttons end exactly in their
            // slots and fully opaque.
            while (interp <= 1.0f) {
                for (int i = 0; i < options.Length; i++){
                    cardOptions[i].transform.localPosition = Vector3.Lerp(optionStartPositions[i], optionGoalPositions[i], interp);
                }
                canvasGroup.alpha = interp;
                if (interp == 1.0f) {
                    break;
                }
                yield return null;
                interp = Mathf.MoveTowards(interp, 1.0f, (1.0f / maxLength) * control.deltaWithScale);
            }
        }

        bool correct = false;
        int optionNum = -1;

        if (cardOptions.Length != 0) {
            // wait for correct answer thing
            control.getLastClicked();
            // The value returned by getLastClicked is dropped before input is requested for the
            // current player; the loop below then peeks once per frame.
            control.requestInputHandler.RequestInput(Input.ColorCardOption, control.currentPlayerTurn);
            while (!beenChosen) {
                yield return null;
                string value = control.peekLastClicked();
                if (value != null) {
                    // Only values shaped like "option" plus a single digit are taken: "option2"
                    // gives optionNum 2. Other values are not passed to getLastClicked here.
                    if (value.Substring(0, value.Length - 1) == "option") {
                        control.getLastClicked();
                        beenChosen = true;
                        optionNum = (int) char.GetNumericValue(value[value.Length - 1]);
                        // Tint buttons that were not chosen
                        for (int i = 0; i < cardOptions.Length; i++) {
                            if (i != optionNum) {
                                cardOptions[i].highlightAnswerMark();
                            }
                        }
                        // A wrong choice ends the loop through beenChosen; the right one also
                        // breaks at once.
                        if (optionNum == 0) {
                            correct = true;
                            break;
                        }
                    }
                }
            }
            control.requestInputHandler.CloseInput();
        }

        if (cardOptions.Length == 0) {
            // Without options, the card stays up for the read time of its question text.
            yield return new WaitForSeconds(BoardData.readTime(BoardData.getCardQuestionText(myColor, myCardNum)));
        } else {
            Vector3 cardBlockClosePos = cardblock.transform.localPosition;
            // The block slides down by 0.242 of its sprite's x half-width. The chosen button is
            // then marked, and everything waits for the read time of options[0], the correct
            // answer's text.
            Vector3 cardblockOpenPos = new Vector3(cardblock.transform.localPosition.x, cardblock.transform.localPosition.y - (cardblockSpriteRenderer.sprite.bounds.extents).x * 0.242f, 0.0f);
            while (cardblock.transform.localPosition != cardblockOpenPos) {
                cardblock.transform.localPosition = Vector3.MoveTowards(cardblock.transform.localPosition, cardblockOpenPos, 0.1f * control.deltaWithScale);
                yield return null;
            }
            cardOptions[optionNum].showCheckOrX();
            yield return new WaitForSeconds(BoardData.readTime(options[0]));
            // The first PositionCardblock is stopped, and a slower one (0.1) returns the block to
            // where it stood before opening while the buttons slide out.
            StopCoroutine(positionCardBlockCoroutine);
            positionCardBlockCoroutine = PositionCardblock(cardBlockClosePos, 0.1f);
            StartCoroutine(positionCardBlockCoroutine);
        }

        if (cardOptions.Length != 0) {
            // Reverse of the slide-in: buttons return to their start offsets as the mask group
            // fades to 0, and the mask is destroyed afterwards.
            float interp2 = 0.0f;
            while (interp2 <= 1.0f) {
                for (int i = 0; i < options.Length; i++){
                    cardOptions[i].transform.localPosition = Vector3.Lerp(optionGoalPositions[i], optionStartPositions[i], interp2);
                }
                canvasGroup.alpha = 1.0f - interp2;
                if (interp2 == 1.0f) {
                    break;
                }
                yield return null;
                interp2 = Mathf.MoveTowards(interp2, 1.0f, (1.0f / maxLength) * control.deltaWithScale);
            }
            Destroy(mask.gameObject);
        }
        foreach (CardOption option in cardOptions) {
            Destroy(option.gameObject);
        }
        bool alreadyStartedNext = false;
        // With options, the answer is recorded here; alreadyStartedNext stops the return loop and
        // the fallback below from overwriting it.
        if (cardOptions.Length != 0) {
            if (correct) {
                control.correct = true;
                alreadyStartedNext = true;
            } else {
                control.correct = false;
                alreadyStartedNext = true;
            }
        }
        var goalObject = GameObject.Find(myColor);
        // Sorting the pile above the card (100 over 10) makes the card disappear under the pile as
        // it lands.
        spriteRenderer.sortingOrder = 10;
        myColorDiscardPileSpriteRenderer.sortingOrder = 100;
        goalLoc = goalObject.transform.position;
        goalScale = goalObject.transform.localScale;
        var goalRot = goalObject.transform.rotation;
        start = this.transform.position;
        didMiddle = false;
        float time = 0.0f;
        while (this.transform.position != goalLoc || this.transform.localScale != goalScale || this.transform.rotation != goalRot)
        {
            goalLoc = goalObject.transform.position;
            goalScale = goalObject.transform.localScale;
            goalRot = goalObject.transform.rotation;
            this.transform.position = Vector3.MoveTowards(this.transform.position, goalLoc, 0.5f * control.deltaWithScale);
            this.transform.localScale = Vector3.MoveTowards(this.transform.localScale, goalScale, 0.2f * control.deltaWithScale);
            this.transform.rotation = Quaternion.RotateTowards(this.transform.rotation, goalRot, 5.0f * control.deltaWithScale);
            // A quarter of the way back, the card shows its back again and the answer block drops
            // behind it toward y -0.7.
            if (!didMiddle && quarterWayThere(start, goalLoc, this.transform.position)) {
                didMiddle = true;
                if (options.Length != 0) {
                    cardblockSpriteRenderer.sortingOrder = -1;

                    StopCoroutine(positionCardBlockCoroutine);
                    positionCardBlockCoroutine = PositionCardblock(new Vector3(0.0f, -0.7f, 0.0f), 0.5f);
                    StartCoroutine(positionCardBlockCoroutine);
                }
                switch (myColor)
                {
                    case "blue":
                        spriteRenderer.sprite = cardBacks[0];
                        break;
                    case "green":
                        spriteRenderer.sprite = cardBacks[1];
                        break;
                    case "orange":
                        spriteRenderer.sprite = cardBacks[2];
                        break;
                    case "pink":
                        spriteRenderer.sprite = cardBacks[3];
                        break;
                    case "yellow":
                        spriteRenderer.sprite = cardBacks[4];
                        break;
                }
                
            }
            yield return null;
            // Time.deltaTime accumulates until cardEarlyTime; after that, a card without options
            // records false.
            if (time >= cardEarlyTime) {
                if (!alreadyStartedNext) {
                    control.correct = false;
                    alreadyStartedNext = true;
                }
            } else {
                time += Time.deltaTime;
            }
        }

        // If the return finished before cardEarlyTime elapsed, false is recorded here, so every
        // run that reaches this point has set control.correct.
        if (!alreadyStartedNext) {
            control.correct = false;
            alreadyStartedNext = true;
        }
        // After 0.1 s the pile drops to order -3, and the card object is destroyed along with its
        // children.
        yield return new WaitForSeconds(0.1f);
        myColorDiscardPileSpriteRenderer.sortingOrder = -3;
        Destroy(this.gameObject);
    }
}
