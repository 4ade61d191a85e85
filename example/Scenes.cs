// Example host: builds the five scenes that the game loads, in code, in place of the Unity scene files.
// Art is blank placeholder sprites named after what they show.
using System;
using Unity.MLAgents.Policies;
using Unity.MLAgents.Sensors;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Names the character art after CharacterChoices in its declared order (Mario, Luigi, Peach,
    /// Toad, Scat), so index i of every character sprite array made from it matches enum value i.
    /// </summary>
    static readonly string[] characters = Enum.GetNames(typeof(CharacterChoices));
    /// <summary>
    /// Same order as the Colors enum, so index i is colour number i both for the deck backs placed
    /// below and for the ColorCard backs.
    /// </summary>
    static readonly string[] colors = { "blue", "green", "orange", "pink", "yellow" };
    /// <summary>
    /// Count of face sprites per colour, by the index of colors: Arts("blue", 17) gives blue0 to
    /// blue16, and pink with 18 gives pink0 to pink17.
    /// </summary>
    static readonly int[] colorCardCounts = { 17, 18, 17, 18, 18 };
    /// <summary>
    /// Each player p gets one pile per entry, named p followed by the entry, such as "2star".
    /// StackableCards reads the leading digit as a hand pile that stacks from the start. These
    /// names also match the _0redmushroom to _3coin actions of InputOptions_4p.
    /// </summary>
    static readonly string[] handPiles = { "bluemushroom", "redmushroom", "star", "fireflower", "blooper", "coin" };

    /// <summary>
    /// Host gets one builder per scene name, and Program calls this before its first LoadScene.
    /// Instructions and Credits share one builder and differ only in the title it shows.
    /// </summary>
    public static void Register()
    {
        Host.RegisterScene("Menu", BuildMenu);
        Host.RegisterScene("InGame", BuildInGame);
        Host.RegisterScene("End", BuildEnd);
        Host.RegisterScene("Instructions", () => BuildClickAway("Instructions"));
        Host.RegisterScene("Credits", () => BuildClickAway("Credits"));
    }

    /// <summary>
    /// Builds a plain object, parents it when a parent is given (otherwise it stays at the root),
    /// sets its position, and then adds the components in the order given.
    /// </summary>
    static GameObject Make(string name, Transform parent, Vector3 position, params Type[] components)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent);
        go.transform.position = position;
        foreach (Type t in components) go.AddComponent(t);
        return go;
    }

    /// <summary>
    /// Gives the object a RectTransform whose rect is centred on its pivot: width 160 and height 40
    /// give a rect from (-80, -20) of size 160 by 40. No position is set here.
    /// </summary>
    static GameObject MakeUI(string name, Transform parent, float width, float height, params Type[] components)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        if (parent != null) go.transform.SetParent(parent);
        ((RectTransform)go.transform).rect = new Rect(-width / 2, -height / 2, width, height);
        foreach (Type t in components) go.AddComponent(t);
        return go;
    }

    /// <summary>
    /// Every sprite is made with the same size arguments, so only the name tells one sprite from
    /// another.
    /// </summary>
    static Sprite Art(string name) { return Host.MakeSprite(name, 1f, 1.4f); }

    /// <summary>
    /// Numbers the names from zero: Arts("dice", 6) gives dice0 to dice5.
    /// </summary>
    static Sprite[] Arts(string prefix, int count)
    {
        Sprite[] sprites = new Sprite[count];
        for (int i = 0; i < count; i++) sprites[i] = Art(prefix + i);
        return sprites;
    }

    /// <summary>
    /// One sprite per name, in the order the names are given.
    /// </summary>
    static Sprite[] Arts(params string[] names) { return Array.ConvertAll(names, Art); }

    /// <summary>
    /// The label goes on a child Text named after the button plus "Text". Program.Act can therefore
    /// click the button by its own name, or by the label text, since Act walks up from a Text to
    /// the nearest Button. An empty label leaves only the name.
    /// </summary>
    static Button MakeButton(string name, Transform parent, string label)
    {
        GameObject button = MakeUI(name, parent, 160, 40, typeof(Image), typeof(Button));
        MakeUI(name + "Text", button.transform, 160, 40, typeof(Text)).GetComponent<Text>().text = label;
        return button.GetComponent<Button>();
    }

    /// <summary>
    /// Four seats with slotNum 0 to 3 but names Seat1 to Seat4. Each seat's buttons and difficulty
    /// controls are children of the seat's object.
    /// </summary>
    static void BuildMenu()
    {
        MenuControl menu = Make("MenuControl", null, Vector3.zero, typeof(MenuControl)).GetComponent<MenuControl>();
        menu.characterSprites = Arts(characters);
        menu.ButtonSets = new SelectAPlayer[4];
        for (int i = 0; i < 4; i++)
        {
            string seat = "Seat" + (i + 1);
            // Seats stand 200 apart along x: -300, -100, 100 and 300.
            SelectAPlayer select = Make(seat, null, new Vector3(-300 + 200 * i, 0, 0), typeof(SelectAPlayer)).GetComponent<SelectAPlayer>();
            select.slotNum = i;
            select.IsPlayingObject = MakeButton(seat + "Playing", select.transform, "").gameObject;
            select.WhichCharacterObject = MakeButton(seat + "Character", select.transform, "").gameObject;
            // The character picture is an Image named Sprite inside a Mask, both under the
            // character button.
            GameObject mask = MakeUI("Mask", select.WhichCharacterObject.transform, 100, 100);
            MakeUI("Sprite", mask.transform, 100, 100, typeof(Image));
            select.HumanOrCPUObject = MakeButton(seat + "HumanOrCPU", select.transform, "").gameObject;
            select.DifficultyObject = MakeUI(seat + "Difficulty", select.transform, 160, 80);
            MakeUI(seat + "Level", select.DifficultyObject.transform, 160, 20, typeof(Text));
            // A line such as "Seat1Slider = 50" from standard input sets this slider through
            // Program.Act.
            Slider slider = MakeUI(seat + "Slider", select.DifficultyObject.transform, 160, 20, typeof(Slider)).GetComponent<Slider>();
            slider.maxValue = 100;
            MakeUI(seat + "Percent", slider.transform, 60, 20, typeof(Text));
            MakeButton(seat + "Band", select.DifficultyObject.transform, "next");
            menu.ButtonSets[i] = select;
        }
        // The three menu buttons call the MenuControl directly; they are found by the names Start,
        // Instructions and Credits.
        MakeButton("Start", null, "Start").onClick.AddListener(menu.startGame);
        MakeButton("Instructions", null, "Instructions").onClick.AddListener(menu.Instructions);
        MakeButton("Credits", null, "Credits").onClick.AddListener(menu.Credits);
        Make("Music", null, Vector3.zero, typeof(DontDestroy));
    }

    /// <summary>
    /// Shows a title and a blinking hint, and adds a Screen object whose ClickScene returns to Menu
    /// on a click anywhere.
    /// </summary>
    static void BuildClickAway(string title)
    {
        MakeUI("Title", null, 400, 60, typeof(Text)).GetComponent<Text>().text = title;
        MakeUI("Back", null, 400, 40, typeof(Text), typeof(TextBlink)).GetComponent<Text>().text = "Click anywhere to go back";
        ClickScene click = Make("Screen", null, Vector3.zero, typeof(ClickScene)).GetComponent<ClickScene>();
        click.sceneName = "Menu";
        click.clickAnywhere = true;
    }

    /// <summary>
    /// The pipe prefab holds a Character image above a bottom part and a slightly wider top part.
    /// Its copies are placed in the 800 by 400 PipeSpawn area.
    /// </summary>
    static void BuildEnd()
    {
        EndControl end = Make("EndControl", null, Vector3.zero, typeof(EndControl)).GetComponent<EndControl>();
        GameObject pipe = Host.MakePrefab("Pipe", typeof(RectTransform));
        MakeUI("Character", pipe.transform, 100, 100, typeof(Image));
        MakeUI("PipeBottom", pipe.transform, 100, 300);
        MakeUI("PipeTop", pipe.transform, 110, 40);
        end.pipePrefab = pipe;
        end.pipeSpawn = MakeUI("PipeSpawn", null, 800, 400);
        end.characterImages = Arts(characters);
        // This ClickScene leaves clickAnywhere unset and is reached only through the Menu button's
        // FromButton.
        ClickScene back = Make("MenuClick", null, Vector3.zero, typeof(ClickScene)).GetComponent<ClickScene>();
        back.sceneName = "Menu";
        MakeButton("Menu", null, "Menu").onClick.AddListener(back.FromButton);
    }

    /// <summary>
    /// The pile's sprite is set first, then the extra components are added. A child named count
    /// with a DisplayCount is placed at the same world position.
    /// </summary>
    static GameObject Pile(string name, Transform parent, Vector3 position, Sprite sprite, params Type[] components)
    {
        GameObject pile = Make(name, parent, position, typeof(SpriteRenderer));
        pile.GetComponent<SpriteRenderer>().sprite = sprite;
        foreach (Type t in components) pile.AddComponent(t);
        Make("count", pile.transform, position, typeof(TextMesh), typeof(MeshRenderer), typeof(DisplayCount));
        return pile;
    }

    static void BuildInGame()
    {
        // Control and AgentManager share one object; the GetComponent call further down relies on
        // that.
        Control control = Make("Control", null, Vector3.zero, typeof(Control), typeof(AgentManager)).GetComponent<Control>();
        Make("Main Camera", null, new Vector3(8, 0, -10), typeof(Camera), typeof(CameraScaler));
        Make("Background", null, Vector3.zero, typeof(SpriteRenderer));
        Transform board = Make("Board", null, Vector3.zero).transform;

        // Spaces 0..39 go round an ellipse; 40, the goal, stands beside space 11.
        control.waypoints = new Transform[41];
        for (int i = 0; i < 40; i++)
        {
            // Angle a runs in steps of 2π/40. Space 0 is at (-18, 0), space 10 at about (0, -11),
            // space 20 at (18, 0) and space 30 at about (0, 11).
            float a = 2 * Mathf.PI * i / 40;
            control.waypoints[i] = Make("Space" + i, board, new Vector3(-18 * (float)Math.Cos(a), -11 * (float)Math.Sin(a), 0)).transform;
        }
        // The goal sits 3 units above space 11.
        control.waypoints[40] = Make("Goal", board, control.waypoints[11].position + new Vector3(0, 3, 0)).transform;

        // All four arrays are indexed by player number 0 to 3.
        control.piecePositions = new PlayerPiece[4];
        control.actualPieces = new GameObject[4];
        control.playerHands = new GameObject[4];
        control.dynamicPlayerHands = new DynamicPlayerHand[4];
        for (int p = 0; p < 4; p++)
        {
            // Names such as "0piece_position" match the _0piece_position action.
            GameObject position = Make(p + "piece_position", null, Vector3.zero, typeof(PlayerPiece));
            position.GetComponent<PlayerPiece>().playerNum = p;
            // The nesting is position, then dynam, then hop, then the piece with its countdown.
            // The shine hangs from hop through shineRot and shinePos, so it follows the hop but
            // turns separately.
            Transform hop = Make("hop", Make("dynam", position.transform, Vector3.zero).transform, Vector3.zero).transform;
            GameObject piece = Make(p + "piece", hop, Vector3.zero, typeof(SpriteRenderer), typeof(Clickable));
            Make("countdown", piece.transform, Vector3.zero, typeof(TextMesh), typeof(MeshRenderer), typeof(PieceCountdown));
            Make("shinePos", Make("shineRot", hop, Vector3.zero).transform, Vector3.zero, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>().sprite = Art("shine");
            control.piecePositions[p] = position.GetComponent<PlayerPiece>();
            control.actualPieces[p] = piece;

            // Players 0 and 2 sit at x -12, players 1 and 3 at x 14. Players 0 and 1 sit at y -15,
            // players 2 and 3 at y 15.
            GameObject hand = Make("Hand" + p, null, new Vector3(p % 2 == 0 ? -12 : 14, p < 2 ? -15 : 15, 0), typeof(DynamicPlayerHand));
            hand.GetComponent<DynamicPlayerHand>().playerNum = p;
            // All six piles start at the hand's own position.
            foreach (string pile in handPiles) Pile(p + pile, hand.transform, hand.transform.position, Art(pile), typeof(StackableCards));
            control.playerHands[p] = hand;
            control.dynamicPlayerHands[p] = hand.GetComponent<DynamicPlayerHand>();
        }

        Transform cardset = Make("Cardset", null, new Vector3(27.36f, 4.11f, 0), typeof(MoveCardset)).transform;
        Transform waypoints = Make("CardWaypoints", cardset, cardset.position).transform;
        for (int i = 0; i < colors.Length; i++)
        {
            // The deck backs go down 4 units per colour, from blue at the cardset's height to
            // yellow 16 units below it.
            Make(colors[i], waypoints, cardset.position + new Vector3(0, -4 * i, 0), typeof(SpriteRenderer)).GetComponent<SpriteRenderer>().sprite = Art(colors[i] + "Back");
        }
        // The shop coin pile is named "coin", without a player digit.
        control.shopCoin = Pile("coin", waypoints, cardset.position + new Vector3(-4, 0, 0), Art("coin"), typeof(ShopCoin));
        Make("flipWaypoint", waypoints, cardset.position + new Vector3(-4, -6, 0));
        // Index i names shop pile i, its face sprite and its waypoint. The order differs from
        // handPiles, and the names match the _s actions of InputOptions_4p.
        string[] slots = { "sbluemushroom", "sredmushroom", "sstar", "sfireflower", "sblooper" };
        Vector3 shopSpot = cardset.position + new Vector3(-4, -12, 0);
        control.shopCardWaypoints = new GameObject[5];
        // These positions are absolute, not offset from the cardset, and all five share (-10, -17,
        // 0).
        for (int i = 0; i < 5; i++) control.shopCardWaypoints[i] = Make(slots[i] + "_waypoint", waypoints, new Vector3(-10, -17, 0));
        control.shopWaypoint = Make("shop", waypoints, shopSpot);

        Transform shop = Make("Shop", cardset, shopSpot).transform;
        control.shopCardBack = Art("shopCardBack");
        control.shopSprites = Arts(slots);
        control.shopCards = new StackableCards[5];
        // All five shop piles start on the shared card back at the shop spot. Their names start
        // with s, not a digit, so StackableCards does not spread them until setStackingEnabled is
        // called.
        for (int i = 0; i < 5; i++) control.shopCards[i] = Pile(slots[i], shop, shopSpot, control.shopCardBack, typeof(StackableCards)).GetComponent<StackableCards>();
        // Made without Pile, so the return card has no count child.
        GameObject shopReturn = Make("sreturn", shop, new Vector3(-14, -17, 0), typeof(SpriteRenderer), typeof(StackableCards));
        shopReturn.GetComponent<SpriteRenderer>().sprite = Art("returnArrow");
        control.shopReturnArrow = shopReturn.GetComponent<SpriteRenderer>();

        Make("dice", Make("diceWiggle", null, new Vector3(8, 0, 0)).transform, new Vector3(8, 0, 0), typeof(SpriteRenderer), typeof(Dice), typeof(Clickable));
        // The dice text sits 1.65 below the dice, under its own rotation object.
        Make("diceText", Make("diceTextRot", null, new Vector3(8, 0, 0)).transform, new Vector3(8, -1.65f, 0), typeof(TextMesh), typeof(MeshRenderer));
        Make("flip", null, Vector3.zero, typeof(SpriteRenderer), typeof(Flip));
        // The canvas matches the 1920 by 1080 screen. Program.Waiting finds the Guidance text by
        // that name and waits for it to stop changing.
        GameObject canvas = MakeUI("Canvas", null, 1920, 1080, typeof(CanvasGroup));
        MakeUI("Guidance", canvas.transform, 800, 40, typeof(Text));
        MakeUI("GuidanceShadow", canvas.transform, 800, 40, typeof(Text));
        control.canvas = canvas;
        control.shineEnd = Make("ShineEnd", null, new Vector3(8, 16, 0)).transform;

        AgentManager agents = control.GetComponent<AgentManager>();
        agents.agents_4p = new PlayerAgent_4p[4];
        for (int i = 0; i < 4; i++)
        {
            // Each agent's TeamId is its player number. The agents start inactive, so they take no
            // decision until something activates them.
            GameObject agent = Make("Agent" + i, null, Vector3.zero, typeof(PlayerAgent_4p), typeof(BehaviorParameters), typeof(BufferSensorComponent));
            agent.GetComponent<BehaviorParameters>().TeamId = i;
            agent.SetActive(false);
            agents.agents_4p[i] = agent.GetComponent<PlayerAgent_4p>();
        }

        control.characterSprites = Arts(characters);
        control.diceSprites = Arts("dice", 6);
        control.flipSprites = Arts("heads", "tails");
        BuildPrefabs(control);
    }

    static void BuildPrefabs(Control control)
    {
        control.emptyGameObject = Host.MakePrefab("card", typeof(SpriteRenderer));
        control.displayCountGameObject = Host.MakePrefab("displayCount", typeof(TextMesh), typeof(MeshRenderer), typeof(DisplayCount));
        control.boardTextObject = Host.MakePrefab("BoardText", typeof(TextMesh), typeof(MeshRenderer), typeof(BoardText)).GetComponent<BoardText>();

        GameObject card = Host.MakePrefab("ColorCard", typeof(SpriteRenderer), typeof(ColorCard));
        Make("Cardblock", card.transform, Vector3.zero, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>().sprite = Art("cardblock");
        ColorCard colorCard = card.GetComponent<ColorCard>();
        // The back order follows colors, so back i belongs to colour number i.
        colorCard.cardBacks = Arts("blueBack", "greenBack", "orangeBack", "pinkBack", "yellowBack");
        colorCard.blue = Arts("blue", colorCardCounts[0]);
        colorCard.green = Arts("green", colorCardCounts[1]);
        colorCard.orange = Arts("orange", colorCardCounts[2]);
        colorCard.pink = Arts("pink", colorCardCounts[3]);
        colorCard.yellow = Arts("yellow", colorCardCounts[4]);
        control.colorCardObject = colorCard;

        // The rect is set here directly because this prefab is not built through MakeUI: it is 200
        // by 40, centred.
        GameObject option = Host.MakePrefab("CardOption", typeof(RectTransform), typeof(Image), typeof(Button), typeof(CardOption));
        ((RectTransform)option.transform).rect = new Rect(-100, -20, 200, 40);
        MakeUI("Text", option.transform, 200, 40, typeof(Text));
        MakeUI("CheckOrX", option.transform, 40, 40, typeof(Image));
        CardOption cardOption = option.GetComponent<CardOption>();
        // Six backs: the five colours in colour order, then one for board options.
        cardOption.cardBacks = Arts("blueOption", "greenOption", "orangeOption", "pinkOption", "yellowOption", "boardOption");
        cardOption.check = Art("check");
        cardOption.x = Art("x");
        control.cardOptionObject = cardOption;

        // The plain and dark halos come from the same builder and differ only in the names of
        // their art.
        control.haloObject = Halo("halo");
        control.haloDarkObject = Halo("haloDark");
        GameObject arrow = Host.MakePrefab("BoardArrow", typeof(SpriteRenderer), typeof(BoardArrow));
        arrow.GetComponent<SpriteRenderer>().sprite = Art("arrow");
        control.boardArrowObject = arrow.GetComponent<BoardArrow>();
        control.maskableRectangleGameObject = Host.MakePrefab("MaskableRectangle", typeof(RectTransform), typeof(MaskableRectangle), typeof(CanvasGroup));
    }

    static GameObject Halo(string name)
    {
        // Each halo has a Top and a Bottom sprite named after it, such as haloTop and haloBottom.
        GameObject halo = Host.MakePrefab(name);
        Make("Top", halo.transform, Vector3.zero, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>().sprite = Art(name + "Top");
        Make("Bottom", halo.transform, Vector3.zero, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>().sprite = Art(name + "Bottom");
        return halo;
    }
}
