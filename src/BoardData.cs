/*
 * Holds static lookup tables for a board game: the color and text of each board space, integer ids
 * for card names, shop prices, shortcut destinations, and trivia card data keyed by a color name
 * plus a number such as "pink5". The methods getMultipleChoice, getCardReward, getCardQuestionText
 * and getCardblockYPos each switch on that same key string. A card added or renamed must therefore
 * be changed in all four and in allColorCards. getCardOptions builds a card's answer choices from
 * getMultipleChoice and, for most cards, appends one extra answer drawn at random from another
 * card. Card names convert to and from ids through their position in cardStringInt, and readTime
 * turns a text's length into a display time.
 */
using UnityEngine;

public class BoardData
{
    /// <summary>
    /// Forty entries, indexes 0 to 39, the same count as boardStrings, so one index is valid in
    /// both. The range also covers every key that shortcuts accepts.
    /// </summary>
    public static Colors[] boardColors = { Colors.yellow, Colors.blue, Colors.pink, Colors.green, Colors.blue, Colors.pink, Colors.green, Colors.yellow, Colors.orange, Colors.green, Colors.yellow, Colors.orange, Colors.yellow, Colors.green, Colors.pink, Colors.blue, Colors.yellow, Colors.green, Colors.pink, Colors.blue, Colors.green, Colors.pink, Colors.orange, Colors.green, Colors.pink, Colors.yellow, Colors.orange, Colors.green, Colors.pink, Colors.orange, Colors.yellow, Colors.blue, Colors.green, Colors.pink, Colors.orange, Colors.green, Colors.yellow, Colors.pink, Colors.orange, Colors.blue };
    /// <summary>
    /// The position of each name is its integer id for getCardByInt and getCardByString: dice is 0,
    /// the six s-prefixed names are 1 to 6, the four digit-prefixed groups fill 7 to 30 in blocks
    /// of six, the five colors are 31 to 35, and flip, coin and shop are 36 to 38. Inserting or
    /// reordering entries shifts every id after that point, so ids already stored or passed around
    /// would then name different cards. Names must stay unique, because getCardByString returns the
    /// first match.
    /// </summary>
    public static string[] cardStringInt = {"dice","sredmushroom","sbluemushroom","sfireflower","sstar","sblooper","sreturn", "0redmushroom","0bluemushroom","0fireflower","0star","0blooper","0coin", "1redmushroom","1bluemushroom","1fireflower","1star","1blooper","1coin", "2redmushroom","2bluemushroom","2fireflower","2star","2blooper","2coin",
                                    "3redmushroom","3bluemushroom","3fireflower","3star","3blooper","3coin", "blue","green","orange","pink","yellow",
                                    "flip", "coin", "shop"};
    /// <summary>
    /// Every trivia card key, 88 in all: blue 0-16, green 0-17, orange 0-16, pink 0-17 and yellow
    /// 0-17. getCardOptions picks from this list at random when it looks for an extra answer. A key
    /// listed here with no answers in getMultipleChoice just gives an empty list, and the loop
    /// draws again.
    /// </summary>
    private static string[] allColorCards = { "blue0", "blue1", "blue2", "blue3", "blue4", "blue5", "blue6", "blue7", "blue8", "blue9", "blue10", "blue11", "blue12", "blue13", "blue14", "blue15", "blue16", "green0", "green1", "green2", "green3", "green4", "green5", "green6", "green7", "green8", "green9", "green10", "green11", "green12", "green13", "green14", "green15", "green16", "green17", "orange0", "orange1", "orange2", "orange3", "orange4", "orange5", "orange6", "orange7", "orange8", "orange9", "orange10", "orange11", "orange12", "orange13", "orange14", "orange15", "orange16", "pink0", "pink1", "pink2", "pink3", "pink4", "pink5", "pink6", "pink7", "pink8", "pink9", "pink10", "pink11", "pink12", "pink13", "pink14", "pink15", "pink16", "pink17", "yellow0", "yellow1", "yellow2", "yellow3", "yellow4", "yellow5", "yellow6", "yellow7", "yellow8", "yellow9", "yellow10", "yellow11", "yellow12", "yellow13", "yellow14", "yellow15", "yellow16", "yellow17" };
    /// <summary>
    /// The five items for sale. Each has a price in getPrice and an entry in cardStringInt. sreturn
    /// is in cardStringInt but not in this list, and getPrice gives it -1.
    /// </summary>
    public static string[] shopCards =
                                   {
                                        "sbluemushroom",
                                        "sredmushroom",
                                        "sstar",
                                        "sfireflower",
                                        "sblooper"
                                   };
    /// <summary>
    /// Text for each of the 40 board spaces, the same count as boardColors. The embedded \n
    /// characters break each text into lines where it is drawn.
    /// </summary>
    public static string[] boardStrings =
                                  {
                                        "", "gain 1\ncoin", "flip coin to\ndetermine if the\ntree falls on you.\nif it does, return\nto start", "go\nforward\n1\nspace", "return to\nstart.", "flip coin for\na red\nmushroom", "roll\nagain.", "Switch places with\nthe nearest\nopponent.", "lose\n1\ncoin",
                                        "flip coin to determine\nif the sun hits\nyou with a\nfireball. if it does,\nmove back to\nstart.", "flip\na coin\nto determine\nif you get\nspiked by\nthe cactus, if\nyou do lose 1\ncoin. if\nyou dont\ngain\n1\ncoin", "collect\n2\ncoins.", "go back\n4 spaces","collect 4\ncoins or a\nblue mushroom.","get\na\nstar","flip coin to\ndetermine if\nyou acquire\n1 or 4 coins","pick an opponent\nto go back\n4 spaces.","go forward\n2\nspaces","roll dice and\ngo that many\nspaces\nbackward.", "go back\nthrough\nshortcut",
                                        "go back\n4 spaces.","collect\n1\ncoin","collect\n2\ncoins","flip coin to\ndetermine if\nyou get bit\nby a fish.\nif you do, go\nback through\nthe enter\npipe.","flip coin to\ndetermine if\nyou get hit by\na coconut, if\nyou do, lose 2 coins.","roll dice and\nrecieve that\nmany number\nof coins.","steal a\ncoin from\nan\nopponent.","use one\nof your\npowerups.\nif you dont\nhave any,\ngain one coin.","frostbite! lose\n1 coin.","go\nback\n2\nspaces",
                                        "take any\npowerup of an\nopponent.","use the\nshortcut","go forward\n3 spaces.","gain\n1\ncoin","gain\n3\ncoins.","gain\n1\ncoin","flip coin to\ndetermine if goombas\ncome out of the igloo\nand atack you. if\nthey do, lose all powerups","go back\nthrough\nshortcut","flip coin to determine\nif you are poisouned\nby berries, if you are\nloose 3 coins. if you\ndont have 3 coins go\nback 11 spaces.","use\nshortcut"
                                    };
    /// <summary>
    /// Maps an id to its card name by array position; for example, 4 gives "sstar" and 31 gives
    /// "blue".
    /// </summary>
    public static string getCardByInt(int n)
    {
        // There is no range check. The array indexer throws IndexOutOfRangeException for any n
        // below 0 or above 38, so no sentinel value comes back.
        return cardStringInt[n];
    }
    /// <summary>
    /// Inverse of getCardByInt using a linear scan; for example, "shop" gives 38. The comparison is
    /// exact and case-sensitive, so "Blue" is not found.
    /// </summary>
    public static int getCardByString(string s)
    {
        for (int i = 0; i < cardStringInt.Length; i++)
        {
            if (cardStringInt[i] == s)
            {
                // Returns at the first equal entry. Since all 39 names differ, that entry is the
                // only match.
                return i;
            }
        }
        // -1 means no match. getCardByInt would throw if given this value, so callers need to test
        // for it before converting back.
        return -1;
    }
    public static float readTime(string text)
    {
        // text.Length / 10 is integer division, so only whole tens of characters count before the
        // result converts to float. A 24-character text gives 2, which is raised to the 2.5 floor;
        // a 37-character text gives 3 seconds. Every text under 30 characters gets 2.5. A null
        // text throws.
        return Mathf.Max(2.5f, text.Length / 10);
    }
    /// <summary>
    /// Maps a board space index to the space its shortcut leads to. Most entries come in mutual
    /// pairs (3 and 15, 12 and 19, 18 and 24, 29 and 39, 31 and 37), so each end of a pair returns
    /// the other end.
    /// </summary>
    public static int shortcuts(int start)
    {
        switch (start)
        {
            // Keys are board space indexes in the range used by boardColors; each case returns its
            // destination directly.
            case 3:
                return 15;
            // Spaces 4 and 9 both lead to 7, but 7 does not lead back to either of them.
            case 4:
                return 7;
            // Spaces 7 and 16 return -3 and -2. These lie outside the 0 to 39 board range and
            // differ from the -1 default.
            case 7:
                return -3;
            case 9:
                return 7;
            case 12:
                return 19;
            // 15 leads back to 3, which completes the 3 and 15 pair. Editing one side of a pair
            // without the other makes that link one-way.
            case 15:
                return 3;
            case 16:
                return -2;
            case 18:
                return 24;
            case 19:
                return 12;
            case 24:
                return 18;
            case 29:
                return 39;
            case 31:
                return 37;
            case 37:
                return 31;
            case 39:
                return 29;
            // Every other space, and any input outside 0 to 39, gives -1.
            default:
                return -1;
        }
    }
    /// <summary>
    /// Coin cost of a shop item, looked up by its cardStringInt name; for example, "sstar" costs 2
    /// and "sblooper" costs 7.
    /// </summary>
    public static int getPrice(string type)
    {
        // Only the five names in shopCards are priced. The s prefix is part of each key, so "star"
        // without it is not found.
        switch (type)
        {
            case "sredmushroom":
                return 3;

            case "sbluemushroom":
                return 5;

            case "sfireflower":
                return 6;

            case "sstar":
                return 2;

            case "sblooper":
                return 7;
            default:
                // Any other string, including "sreturn" and the digit-prefixed names, gives -1.
                // This value marks an item that is not for sale.
                return -1;
        }
    }
    /// <summary>
    /// Builds the answer choices for a trivia card. The key is the lowercase color name followed by
    /// the number, so ("pink", 5) gives "pink5".
    /// </summary>
    public static string[] getCardOptions(string color, int cardNum)
    {
        // cardNum.ToString() writes the integer as plain digits, so 12 gives "orange12". A
        // negative number or a number past a color's range matches no case.
        string searchString = color + cardNum.ToString();
        // getMultipleChoice allocates a new array on each call. The array returned by this method
        // is therefore not shared with any other call.
        string[] correctAnswer = getMultipleChoice(searchString);
        // An unknown key also lands in this branch, because getMultipleChoice falls back to an
        // empty array.
        if (correctAnswer.Length == 0)
        {
            return correctAnswer;
        } //If it is not a card we want the answer options for.
        // green16, orange10 and yellow14 hold two entries. green12, orange4 and orange6 hold four
        // numeric answers. All six come back as stored, so their option count stays at 2 or 4 with
        // no drawn extra.
        switch (searchString)
        { //If it is a true false, or 2 choice.
            case "green12":
            case "green16":
            case "orange4":
            case "orange6":
            case "orange10":
            case "yellow14":
                return correctAnswer;
        }
        //Else: add in an extra answer that is not one of correctAnswer.
        string[] answers = new string[correctAnswer.Length + 1];
        // Copies the card's own answers into the first slots in their stored order. The extra
        // answer goes into the last slot, so blue4's four answers become five options with the
        // added one at index 4.
        for (int i = 0; i < correctAnswer.Length; i++)
        {
            answers[i] = correctAnswer[i];
        }
        string[] drawnCardAnswers;
        string extraAnswer;
        // Draws random cards until one yields an answer that is not already among this card's
        // answers. A draw that lands on an answerless card, or on this same card, is rejected and
        // retried.
        while (true)
        {
            // Random.Range with int arguments excludes its upper bound, so both indexes stay
            // inside their arrays. The draw picks a card first and then an answer of that card. A
            // two-answer card therefore gives each of its answers half of its draws, while a
            // five-answer card gives each one a fifth.
            drawnCardAnswers = getMultipleChoice(allColorCards[Random.Range(0, allColorCards.Length)]);
            if (drawnCardAnswers.Length > 0)
            {
                extraAnswer = drawnCardAnswers[Random.Range(0, drawnCardAnswers.Length)];
                // The check compares exact strings only, so shared texts are rejected but
                // differing wordings are not. For blue9, drawing "Knocks opponents back 8 spaces"
                // from green15 is rejected, while "Gives power to the Mushroom Kingdom" from the
                // same card is accepted.
                if (!stringArrayContains(correctAnswer, extraAnswer))
                {
                    break;
                }
            }
        }
        // extraAnswer is definitely assigned here, because the loop exits only through the break
        // that follows its assignment.
        answers[correctAnswer.Length] = extraAnswer;
        // The result has one more entry than getMultipleChoice gives for the card; for example,
        // pink8's five answers become six options.
        return answers;
    }
    /// <summary>
    /// Linear search using string ==, which compares ordinal character values and is
    /// case-sensitive. An empty array gives false, and a null array throws when foreach enumerates
    /// it.
    /// </summary>
    public static bool stringArrayContains(string[] array, string searchString)
    {
        foreach (string s in array)
        {
            if (s == searchString)
            {
                // Stops at the first match; later duplicates in the array do not change the
                // result.
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Returns the answer texts for a trivia card key. Action cards and any key not listed get a
    /// new empty array, and every call allocates a fresh array. Lists hold 2 to 5 entries, and
    /// several cards reuse the same texts, which feeds the duplicate check in getCardOptions. A
    /// card has entries here exactly when getCardReward and getCardblockYPos return non-zero for
    /// it, so giving answers to an action card needs matching values in those two methods.
    /// </summary>
    public static string[] getMultipleChoice(string searchString)
    {
        // The switch runs on the whole key string, and its case labels are exact and
        // case-sensitive.
        switch (searchString)
        {
            case "blue0":
                //collect 4 coins device.
                return new string[]
               {
                        "Palm trees on heads",
                        "Floating umbrellas",
                        "Vaporized sunblock",
                        "They are immune"
               };
            case "blue1":
                return new string[] { };
            case "blue2":
                return new string[] { };
            case "blue3":
                //Move to the nearest yellow space.
                return new string[] { };
            case "blue4":
                return new string[]
                {
                        "The pink one",
                        "The green one",
                        "The yellow one",
                        "The blue one"
                };
            case "blue5":
                return new string[]
                {
                        "Eating, or capturing things in mouth",
                        "Used as a grappling hook",
                        "Painting",
                        "Licking things like a dog"
                };
            case "blue6":
                return new string[]
                {
                        "Flash Liquidizer Ultra Dousing Device",
                        "Flash Liquidizer Ultra Drenching Device",
                        "Flash Liquidizer Utility Duo Drencher",
                        "Flash Liquefier Ultra Dousing Duo"
                };
            case "blue7":
                return new string[]
               {
                        "Pinna Park",
                        "Pianta Land",
                        "Gelato Circus",
                        "Delfino World"
               };
            case "blue8":
                return new string[] { };
            // blue9, green15, orange2, pink10 and yellow11 carry the same question text with
            // overlapping option sets. The lists differ in their remaining entries and in length:
            // five options for the first three, four for the last two.
            case "blue9":
                return new string[]
                {
                        "Invulnerability",
                        "Knocks opponents back 8 spaces",
                        "Gives an extra life",
                        "Powers the shine gate",
                        "Collecting them is the main objective"
                };
            case "blue10":
                return new string[] { };
            case "blue11":
                return new string[]
               {
                        "Sirena Beach",
                        "Gelato Beach",
                        "Delfino Beach",
                        "Pinna Park's Beach"
               };
            case "blue12":
                return new string[]
                {
                        "Wario-Man",
                        "Wario Wares",
                        "Golden Bash",
                        "Coin Bash"
                };
            case "blue13":
                return new string[] { };
            case "blue14":
                // blue14, green6, orange8, pink9 and yellow10 carry near-identical questions but
                // have separate option lists. Editing one list leaves the others unchanged.
                return new string[]
                {
                        "Yoshi's Island",
                        "Super Mario Bros. 2",
                        "Super Mario Bros.: The Lost Levels",
                        "Super Mario World"
            };
            case "blue15":
                return new string[]
                {
                        "Hammer Bros.",
                        "Hammer Koopas",
                        "Hammer Guys",
                        "Hammer Troopas"
               };
            case "blue16":
                return new string[] { };
            case "green0":
                return new string[]
              {
                        "Dry Bones",
                        "Skela Troopa",
                        "Bony Koopa",
                        "Spooka Troopa"
              };
            case "green1":
                return new string[] { };
            case "green2":
                return new string[]
              {
                        "Spring Jumping",
                        "Solves electric current puzzles",
                        "Allows Mario to escape gravity entirely",
                        "Like a regular mushroom, but tries to jump away"
              };
            case "green3":
                return new string[] { }; //Move forward 1 space
            case "green4":
                return new string[]
              {
                        "Plumbing",
                        "Construction",
                        "Electrical engineering",
                        "Mechanics",
                        "Janitor",
              };
            case "green5":
                return new string[] { };
            case "green6":
                return new string[]
              {
                        "Yoshi's Island",
                        "Mario and Luigi: Partners in Time",
                        "Donkey Kong Jr.",
                        "Super Mario Bros. 3",
                        "Yoshi's Story"
              };
            case "green7":
                return new string[] { };
            case "green8":
                return new string[] { };
            case "green9":
                return new string[] { };
            case "green10":
                return new string[]
              {
                        "Catches ghosts",
                        "Blows away goop",
                        "Allows Luigi to enter paintings",
                        "Functions as a speed jetpack"
              };
            case "green11":
                return new string[]
              {
                        "Super Dragon",
                        "Dinosaur Rumble",
                        "Mega Egg",
                        "Yoshi Stampede"
              };
            // getCardOptions returns these four numbers without an added option, so this list is
            // the card's whole choice set.
            case "green12":
                return new string[]
              {
                        "3",
                        "5",
                        "10",
                        "7"
              };
            case "green13":
                return new string[] { };
            case "green14":
                return new string[]
              {
                        "Lakitu",
                        "Kuro",
                        "Genkotsu",
                        "Pokey"
              };
            case "green15":
                return new string[]
              {
                        "Invulnerability",
                        "Knocks opponents back 8 spaces",
                        "Gives an extra life",
                        "Gives power to the Mushroom Kingdom",
                        "Collecting them is the main objective"
              };
            case "green16":
                return new string[]
                {
                        "Yes",
                        "No"
                };
            case "green17":
                return new string[]
              {
                        "Allows you to propel yourself like a koopa shell",
                        "Allows you to hide from enemies",
                        "Hits the player in first place",
                        "Is cosmetic only"
            };
            case "orange0":
                return new string[]
              {
                        "Star-bits",
                        "Star-candy",
                        "Star-gems",
                        "Star-dust"
            };
            case "orange1":
                return new string[] { };
            case "orange2":
                return new string[]
              {
                        "Invulnerability",
                        "Knocks opponents back 8 spaces",
                        "Gives an extra life",
                        "Gives power to the Mushroom Kingdom",
                        "Lets Mario fly"
            };
            case "orange3":
                return new string[] { }; //move forward 1 space
            case "orange4":
                return new string[]
              {
                        "100 coins",
                        "50 coins",
                        "25 coins",
                        "55 coins"
            };
            case "orange5":
                return new string[] { };
            case "orange6":
                return new string[]
              {
                        "Ten",
                        "Five",
                        "Twenty-five",
                        "Nine"
              };
            case "orange7":
                return new string[] { };
            case "orange8":
                return new string[]
              {
                        "Yoshi's Island",
                        "Super Mario World",
                        "Donkey Kong Jr.",
                        "Yoshi's Story"
              };
            case "orange9":
                return new string[]
              {
                        "It turns Mario into a Bee",
                        "It makes enemy bees passive",
                        "It turns pollen into life-saving honey",
                        "It shrinks Mario to explore small spaces",
                        "Less powerful than an A mushroom"
              };
            // orange10 and yellow14 list "No" before "Yes", while green16 lists "Yes" first.
            // getCardOptions returns all three in their stored order.
            case "orange10":
                return new string[]
              {
                        "No",
                        "Yes"
              };
            case "orange11":
                return new string[] { };
            case "orange12":
                return new string[]
              {
                        "Many extra lives and coins recieved",
                        "Mario clips underground",
                        "Opens a warp zone",
                        "Sends Mario flying into the air"
              };
            case "orange13":
                return new string[]
              {
                        "The Mario Finale",
                        "Ultimate Fireball",
                        "Hero of the Mushroom Kingdom",
                        "It's A Me!",
              };
            // orange14 and yellow12 hold the same four texts in a different order. A draw from
            // either one for the other is therefore always rejected by the duplicate check in
            // getCardOptions.
            case "orange14":
                return new string[]
              {
                        "Red (with blue overalls)",
                        "Green (with blue overalls)",
                        "Blue (with red overalls)",
                        "Blue (with green overalls)"
            };
            case "orange15":
                return new string[]
              {
                        "Peach's Castle",
                        "Isle Delfino",
                        "Luigi's Mansion",
                        "Yoshi's Island"
            };
            case "orange16":
                return new string[] { };
            case "pink0":
                return new string[] { }; //move forward 1 space
            case "pink1":
                return new string[]
              {
                        "Donkey Kong",
                        "Star Fox",
                        "Mario Bros.",
                        "Game and Watch"
            };
            case "pink2":
                return new string[] { };
            case "pink3":
                return new string[]
              {
                        "Gelato Beach",
                        "Ricco Harbor",
                        "Bianco Lake",
                        "Sirena Beach"
              };
            case "pink4":
                return new string[] { };
            case "pink5":
                return new string[]
              {
                        "Enables you to steal other's candy",
                        "Duels the first person to pass on the board",
                        "Allows a player to spring to another's location",
                        "Gives coins if the 2 dice roll the same"
              };
            case "pink6":
                return new string[]
              {
                        "It turns Mario into a ghost",
                        "There isn't a boo mushroom",
                        "Turns the world into a haunted dimension",
                        "Makes Mario immune to dying"
            };
            case "pink7":
                return new string[] { }; //move to the nearest yellow space.
            case "pink8":
                return new string[]
              {
                        "Peach Blossom",
                        "Parasol Pummel",
                        "Ring Around the Rosie",
                        "Royal Decree",
                        "Peach Ultimate"
              };
            case "pink9":
                return new string[]
              {
                        "Yoshi's Island",
                        "Mario and Luigi: Partners in Time",
                        "Super Mario Bros. 3",
                        "Yoshi Topsy-Turvy"
            };
            case "pink10":
                return new string[]
              {
                        "Invulnerability",
                        "Knocks opponents back 8 spaces",
                        "Gives an extra life",
                        "Lets Mario charge through bricks"
            };
            case "pink11":
                return new string[] { }; //move to the nearest orange space.
            case "pink12":
                return new string[] { }; //move backward 1 space.
            case "pink13":
                return new string[]
              {
                        "A dolphin",
                        "A turtle",
                        "A crescent moon",
                        "A flower"
              };
            case "pink14":
                return new string[] { };
            case "pink15":
                return new string[]
              {
                        "Makes Mario screen sized and indestructible",
                        "Gives Mario 3 extra lives",
                        "Kills all on-screen enemies",
                        "Makes Mario 3 times larger than a regular mushroom would"
            };
            case "pink16":
                return new string[] { };
            case "pink17":
                return new string[]
              {
                        "Bowser",
                        "Wario",
                        "Donkey Kong",
                        "Luigi",
                        "King Boo"
              };
            case "yellow0":
                return new string[]
              {
                        "It disappears",
                        "It floats",
                        "It sinks",
                        "It turns into goop"
              };
            case "yellow1":
                return new string[] { }; //move forward 1 space
            case "yellow2":
                return new string[] { }; //move backward 1 space
            case "yellow3":
                return new string[]
              {
                        "Italian",
                        "Japanese",
                        "American",
                        "Spanish"
            };
            case "yellow4":
                return new string[]
              {
                        "Water walking",
                        "Lets Mario throw ice balls",
                        "Makes Mario vulnerable to being killed in one hit",
                        "Kills any fire enemy in one touch"
            };
            case "yellow5":
                return new string[]
              {
                        "A fox",
                        "A gorilla",
                        "A donkey",
                        "A human"
              };
            case "yellow6":
                return new string[]
              {
                        "Gigabowser",
                        "Mecha-Bowser",
                        "Megabowser",
                        "Super Dragon"
            };
            case "yellow7":
                return new string[] { }; //move backward 2 spaces.
            case "yellow8":
                return new string[] { }; //move forward 2 spaces.
            case "yellow9":
                return new string[] { }; //move to the nearest pink space.
            case "yellow10":
                return new string[]
              {
                        "Yoshi's Island",
                        "Yoshi Topsy-Turvy",
                        "Super Mario Bros. 2",
                        "Mario Kart: Double Dash"
            };
            case "yellow11":
                return new string[]
              {
                        "Invulnerability",
                        "Knocks opponents back 8 spaces",
                        "Collecting them is the main objective",
                        "Gives an extra life"
            };
            case "yellow12":
                return new string[]
              {
                        "Green (with blue overalls)",
                        "Red (with blue overalls)",
                        "Blue (with red overalls)",
                        "Blue (with green overalls)"
            };
            case "yellow13":
                return new string[] { }; //move to the nearest pink space.
            case "yellow14":
                return new string[]
              {
                        "No",
                        "Yes"
            };
            case "yellow15":
                return new string[] { };
            case "yellow16":
                return new string[] { }; //Return to start
            case "yellow17":
                return new string[] { }; //lose all your power ups.
        }
        // Reached for any key not matched above, such as a color with the wrong case or a number
        // past its color's range like "blue17".
        return new string[] { };
    }
    /// <summary>
    /// Coins awarded for a trivia card. Each non-zero value equals the coin value written in the
    /// same card's text in getCardQuestionText. The value is non-zero exactly for the cards that
    /// have answers in getMultipleChoice, so changing one of the three needs the same change in the
    /// other two. The highest value is 7, on blue12, green11, orange13, pink8 and yellow6.
    /// </summary>
    public static int getCardReward(string color, int cardNum) //zero if not reward card
    {
        // The key is built the same way as in getCardOptions, so a capitalized color or a negative
        // number falls through to the default.
        switch (color + cardNum.ToString())
        {
            case "blue0":
                return 4; //4 coin device
            case "blue1":
                return 0;
            case "blue2":
                return 0;
            case "blue3":
                return 0;
            case "blue4":
                return 4; //4 coin
            case "blue5":
                return 2; //2 coin
            case "blue6":
                return 4; //4 coin
            case "blue7":
                return 4; //4 coin
            case "blue8":
                return 0;
            case "blue9":
                return 2; //2 coin
            case "blue10":
                return 0;
            case "blue11":
                return 4; //4 coin
            case "blue12":
                return 7; //7 coin
            case "blue13":
                return 0;
            case "blue14":
                return 2; //2 coin
            case "blue15":
                return 3; //3 coin
            case "blue16":
                return 0;
            case "green0":
                return 4; //4 coin
            case "green1":
                return 0;
            case "green2":
                return 4; //4 coin
            case "green3":
                return 0;
            case "green4":
                return 2; //2 coin
            case "green5":
                return 0;
            case "green6":
                return 2; //2 coin
            case "green7":
                return 0;
            case "green8":
                return 0;
            case "green9":
                return 0;
            case "green10":
                return 4; //4 coin
            case "green11":
                return 7; //7 coin
            case "green12":
                return 2; //2 coin
            case "green13":
                return 0;
            case "green14":
                return 3; //3 coin
            case "green15":
                return 2; //2 coin
            case "green16":
                return 2; //2 coin
            case "green17":
                return 3; //3 coin
            case "orange0":
                return 4; //4 coin
            case "orange1":
                return 0;
            case "orange2":
                return 2; //2 coin
            case "orange3":
                return 0;
            case "orange4":
                return 3; //3 coin
            case "orange5":
                return 0;
            case "orange6":
                return 3; //3 coin
            case "orange7":
                return 0;
            case "orange8":
                return 2; //2 coin
            case "orange9":
                return 2; //2 coin
            case "orange10":
                return 2; //2 coin
            case "orange11":
                return 0;
            case "orange12":
                return 4; //4 coin
            case "orange13":
                return 7; //7 coin
            case "orange14":
                return 2; //2 coin
            case "orange15":
                return 3; //3 coin
            case "orange16":
                return 0;
            case "pink0":
                return 0;
            case "pink1":
                return 4; //4 coin
            case "pink2":
                return 0;
            case "pink3":
                return 3; //3 coin
            case "pink4":
                return 0;
            case "pink5":
                return 4; //4 coin
            case "pink6":
                return 3; //3 coin
            case "pink7":
                return 0;
            case "pink8":
                return 7; //7 coin
            case "pink9":
                return 2; //2 coin
            case "pink10":
                return 2; //2 coin
            case "pink11":
                return 0;
            case "pink12":
                return 0;
            case "pink13":
                return 3; //3 coin
            case "pink14":
                return 0;
            case "pink15":
                return 3; //3 coin
            case "pink16":
                return 0;
            case "pink17":
                return 2; //2 coin
            case "yellow0":
                return 4; //4 coin
            case "yellow1":
                return 0;
            case "yellow2":
                return 0;
            case "yellow3":
                return 1; //1 coin
            case "yellow4":
                return 4; //4 coin
            case "yellow5":
                return 5; //5 coin
            case "yellow6":
                return 7; //7 coin
            case "yellow7":
                return 0;
            case "yellow8":
                return 0;
            case "yellow9":
                return 0;
            case "yellow10":
                return 2; //2 coin
            case "yellow11":
                return 2; //2 coin
            case "yellow12":
                return 2; //2 coin
            case "yellow13":
                return 0;
            case "yellow14":
                return 2; //2 coin
            case "yellow15":
                return 0;
            case "yellow16":
                return 0;
            case "yellow17":
                return 0;
            // Unknown keys give 0, the same as action cards, so a result of 0 does not tell the
            // two cases apart.
            default:
                return 0;
        }
    }
    /// <summary>
    /// Returns a question prefixed with its coin value for trivia cards, or an instruction for
    /// action cards. The number in the text is only displayed; getCardReward returns the same
    /// number separately, so the two switches must stay in step.
    /// </summary>
    public static string getCardQuestionText(string color, int cardNum)
    {
        switch (color + cardNum.ToString())
        {
            case "blue0":
                return "4 coin value. On sunny days what protects citizens of Delfino Plaza from the rays in Super Mario Sunshine?";
            case "blue1":
                return "Move backward 2 spaces";
            case "blue2":
                return "Roll dice and move that number of spaces back";
            case "blue3":
                return "Move to the nearest yellow space.";
            case "blue4":
                return "4 coin value. Some islanders like to surf. Which blooper is the fastest?";
            case "blue5":
                return "2 coin value. What does a yoshi use its tongue to do?";
            case "blue6":
                return "4 coin value. What does F.L.U.D.D. stand for from Super Mario Sunshine?";
            case "blue7":
                return "4 coin value. What is the name of the amusement park on Isle Delfino in Super Mario Sunshine?";
            case "blue8":
                return "Move forward 1 space";
            case "blue9":
                return "2 coin value. What does a gold star in Mario Bros 4 do?";
            case "blue10":
                return "Move forward 2 spaces";
            case "blue11":
                return "4 coin value. What beach is home to Hotel Delfino in Super Mario Sunshine?";
            case "blue12":
                return "7 coin value. What is Wario's final smash in Super Smash Bros. Brawl?";
            case "blue13":
                return "Move backward 1 space";
            case "blue14":
                return "2 coin value. What game featuring Baby Mario has him riding on Yoshi's back?";
            case "blue15":
                return "3 coin value. What creature throws hammers in Super Mario Bros. 4?";
            case "blue16":
                return "Roll dice and collect that amount of coins.";
            case "green0":
                return "4 coin value. What is a skeleton of a Koopa Troopa called?";
            // green1, orange11, pink14 and pink16 describe effects such as coin flips and extra
            // rolls. This method only returns their text.
            case "green1":
                return "Flip a coin to determine what player moves back 5 spaces.";
            case "green2":
                return "4 coin value. What does a coiled mushroom do in Super Mario Galaxy?";
            case "green3":
                return "Move forward 1 space";
            case "green4":
                return "2 coin value. What trade do the Mario Bros. practice?";
            case "green5":
                return "Move backward 2 spaces";
            case "green6":
                return "2 coin value. What game features Baby Mario riding on Yoshi's back?";
            case "green7":
                return "Move to the nearest blue space.";
            case "green8":
                return "Move backward 1 space";
            case "green9":
                return "Move forward 2 spaces";
            case "green10":
                return "4 coin value. What does Luigi's Poltergust 3000 do in Luigi's Mansion?";
            case "green11":
                return "7 coin value. What is Yoshi's final smash in Super Smash Bros. Brawl?";
            case "green12":
                return "2 coin value. How many lives do you start out with in a typical Mario Bros Game?";
            case "green13":
                return "Draw another card";
            case "green14":
                return "3 coin value. What is the name of the creature who throws spiny red Koopas from a cloud in Super Mario Bros. 4?";
            case "green15":
                return "2 coin value. What does a gold star in Mario Bros. 4 do?";
            case "green16":
                return "2 coin value. Can Mario shoot fireballs underwater?";
            case "green17":
                return "3 coin value. What does the Koopa shell in The New Super Mario Bros. do?";
            case "orange0":
                return "4 coin value. What do you feed a hungry Luma? (In Super Mario Galaxy).";
            case "orange1":
                return "Move forward 2 spaces";
            case "orange2":
                return "2 coin value. What does a gold star in Mario Bros 4 do?";
            case "orange3":
                return "Move forward 1 space";
            case "orange4":
                return "Coin value 3. How many coins buy an extra life in classic Mario Bros. games?";
            case "orange5":
                return "Move backward 2 spaces";
            case "orange6":
                return "3 coin value. How many blue coins does one shine sprite cost in Super Mario Sunshine?";
            case "orange7":
                return "Move to the nearest green space.";
            case "orange8":
                return "2 coin value. What game features Baby Mario riding on Yoshi's back?";
            case "orange9":
                return "2 coin value. What does a BEE Mushroom do in Super Mario Galaxy?";
            case "orange10":
                return "2 coin value. Does touching, or falling into water kill Mario?";
            case "orange11":
                return "Flip a coin to determine which player loses 5 coins.";
            case "orange12":
                return "4 coin value. What happens in Super Mario Bros 2 when you get a Koopa troopa stuck between a stair and you bouncing?";
            case "orange13":
                return "7 coin value. What is Mario's final smash in Super Smash bros brawl?";
            case "orange14":
                return "2 coin value. What color is Mario's suit?";
            case "orange15":
                return "3 coin value. What area is Super Mario 64 based in?";
            case "orange16":
                return "Move backward 1 space.";
            case "pink0":
                return "Move forward 1 space";
            case "pink1":
                return "4 coin value. What was the first game to have characters from Mario Bros. in it?";
            case "pink2":
                return "Move backward 2 spaces";
            case "pink3":
                return "3 coin value. Where do cataquacks live in Super Mario Sunshine?";
            case "pink4":
                return "Move forward 2 spaces";
            case "pink5":
                return "4 coin value. What does Weeglee candy do in Mario Party 8?";
            case "pink6":
                return "3 coin value. What does a boo mushroom do in Super Mario Galaxy?";
            case "pink7":
                return "Move to the nearest yellow space";
            case "pink8":
                return "7 coin value. What is Peach's final smash in Super Smash bros brawl?";
            case "pink9":
                return "2 coin value. What game features Baby Mario riding on Yoshi's back?";
            case "pink10":
                return "2 coin value. What does a gold star in Mario Bros. 4 do?";
            case "pink11":
                return "Move to the nearest orange space.";
            case "pink12":
                return "Move backward 1 space";
            case "pink13":
                return "3 coin value. What is the shape of Isle Delfino in Super Mario Sunshine?";
            case "pink14":
                return "Roll dice to determine how many coins to give back to bank.";
            case "pink15":
                return "3 coin value. What does a mega-mushroom do in the New Super Mario Bros.?";
            case "pink16":
                return "Roll again and advance game piece.";
            case "pink17":
                return "2 coin value. What is the name of Mario's arch enemy? (In Super Mario Sunshine).";
            case "yellow0":
                return "4 coin value. What happens when you throw a piece of fruit into the water in Super Mario Sunshine?";
            case "yellow1":
                return "Move forward 1 space";
            case "yellow2":
                return "Move backward 1 space";
            case "yellow3":
                return "1 coin value. What nationality is Mario?";
            case "yellow4":
                return "4 coin value. What does an ice flower do in Super Mario Galaxy?";
            case "yellow5":
                return "5 coin value. What was Mario when he was first created?";
            case "yellow6":
                return "7 coin value. What is Bowser's final smash in Super Smash bros. brawl?";
            case "yellow7":
                return "Move backward 2 spaces";
            case "yellow8":
                return "Move forward 2 spaces";
            case "yellow9":
                return "Move to the nearest pink space.";
            case "yellow10":
                return "2 coin value. What game features Baby Mario riding on Yoshi's back?";
            case "yellow11":
                return "2 coin value. What does a gold star in Mario Bros 4 do?";
            case "yellow12":
                return "2 coin value. What color is Luigi's suit?";
            case "yellow13":
                return "Move to the nearest pink space";
            case "yellow14":
                return "2 coin value. Can Mario speed swim underwater in New Super Mario Bros.?";
            case "yellow15":
                return "Switch places with an opponent";
            case "yellow16":
                return "Return to start";
            case "yellow17":
                return "Lose all of your power-ups";
        }
        // Keys not matched above fall through to this return.
        return "";
    }
    /// <summary>
    /// Per-card vertical offset as a float, keyed like the other card methods. It is non-zero
    /// exactly for the cards with answer lists in getMultipleChoice and 0f for action cards. A
    /// newly added trivia card therefore needs its own value here, or it gets 0.
    /// </summary>
    public static float getCardblockYPos(string color, int cardNum)
    {
        switch (color + cardNum.ToString())
        {
            case "blue0":
                return -1.08f;
            case "blue1":
                return 0f;
            case "blue2":
                return 0f;
            case "blue3":
                return 0f;
            case "blue4":
                return -1.02f;
            case "blue5":
                return -0.93f;
            case "blue6":
                return -0.9f;
            case "blue7":
                return -0.99f;
            case "blue8":
                return 0f;
            case "blue9":
                return -0.99f;
            case "blue10":
                return 0f;
            case "blue11":
                return -0.99f;
            case "blue12":
                return -1.12f;
            case "blue13":
                return 0f;
            case "blue14":
                return -0.97f;
            case "blue15":
                return -0.98f;
            case "blue16":
                return 0f;
            case "green0":
                return -0.95f;
            case "green1":
                return 0f;
            case "green2":
                return -1.03f;
            case "green3":
                return 0f;
            case "green4":
                return -0.98f;
            case "green5":
                return 0f;
            case "green6":
                return -1.01f;
            case "green7":
                return 0f;
            case "green8":
                return 0f;
            case "green9":
                return 0f;
            case "green10":
                return -0.96f;
            case "green11":
                return -0.95f;
            case "green12":
                return -1.049f;
            case "green13":
                return 0f;
            case "green14":
                return -1.158f;
            case "green15":
                return -1.069f;
            case "green16":
                return -1.059f;
            case "green17":
                return -0.911f;
            case "orange0":
                return -1.01f;
            case "orange1":
                return 0f;
            case "orange2":
                return -0.951f;
            case "orange3":
                return 0f;
            case "orange4":
                return -1.07f;
            case "orange5":
                return 0f;
            case "orange6":
                return -0.961f;
            case "orange7":
                return 0f;
            case "orange8":
                return -0.961f;
            case "orange9":
                return -0.912f;
            case "orange10":
                return -0.991f;
            case "orange11":
                return 0f;
            case "orange12":
                return -1.506f;
            case "orange13":
                return -1.011f;
            case "orange14":
                return -1.05f;
            case "orange15":
                return -0.892f;
            case "orange16":
                return 0f;
            case "pink0":
                return 0f;
            case "pink1":
                return -1.06f;
            case "pink2":
                return 0f;
            case "pink3":
                return -1.03f;
            case "pink4":
                return 0f;
            case "pink5":
                return -1.05f;
            case "pink6":
                return -0.902f;
            case "pink7":
                return 0f;
            case "pink8":
                return -0.942f;
            case "pink9":
                return -0.972f;
            case "pink10":
                return -1.021f;
            case "pink11":
                return 0f;
            case "pink12":
                return 0f;
            case "pink13":
                return -0.882f;
            case "pink14":
                return 0f;
            case "pink15":
                return -1.03f;
            case "pink16":
                return 0f;
            case "pink17":
                return -0.99f;
            case "yellow0":
                return -0.98f;
            case "yellow1":
                return 0f;
            case "yellow2":
                return 0f;
            case "yellow3":
                return -1.059f;
            case "yellow4":
                return -0.99f;
            case "yellow5":
                return -0.941f;
            case "yellow6":
                return -0.971f;
            case "yellow7":
                return 0f;
            case "yellow8":
                return 0f;
            case "yellow9":
                return 0f;
            case "yellow10":
                return -1.04f;
            case "yellow11":
                return -1.04f;
            case "yellow12":
                return -0.971f;
            case "yellow13":
                return 0f;
            case "yellow14":
                return -1.278f;
            case "yellow15":
                return 0f;
            case "yellow16":
                return 0f;
            case "yellow17":
                return 0f;
        }
        // Reached for unknown keys; the int 0 converts implicitly to 0f.
        return 0;
    }
}
