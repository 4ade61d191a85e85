using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class EndControl : MonoBehaviour
{
    [SerializeField]
    public GameObject pipePrefab;
    public GameObject pipeSpawn;

    private int numPlayersPlaying;
    GameObject[] pipes;
    RectTransform[] pipesRects;
    RectTransform[] characters;
    List<RectTransform>[] pipeParts;
    float[] goalHeights;
    float[] startHeights;
    PlayerData[] sortedPlayerData;
    public Sprite[] characterImages;

    // Start is called before the first frame update
    void Start()
    {
        //Counts the number of playing players
        numPlayersPlaying = 0;
        for(int i = 0; i < 4; i++)
        {
            if(PassPlayerDataToEnd.playerData[i].isPlaying)
            {
                numPlayersPlaying++;
            }
        }
        //Initializes the sorted data such that the first player is first place, 
        //the second player is second place, etc...
        sortedPlayerData = new PlayerData[numPlayersPlaying];
        int count = 0;
        for(int i = 0; i < numPlayersPlaying; i++)
        {
            sortedPlayerData[i] = PassPlayerDataToEnd.playerData[count];
            // This walks through the players in turn order from index 0, so sortedPlayerData
            // follows that order rather than finishing place.
            count = Control.nextPlayerTurn(count, numPlayersPlaying);
        }

        //Declares the Prefabs
        pipes = new GameObject[numPlayersPlaying];
        pipesRects = new RectTransform[numPlayersPlaying];
        characters = new RectTransform[numPlayersPlaying];
        pipeParts = new List<RectTransform>[numPlayersPlaying];
        for(int i = 0; i < numPlayersPlaying; i++)
        {
            pipeParts[i] = new List<RectTransform>();
        }
        goalHeights = new float[numPlayersPlaying];
        startHeights = new float[numPlayersPlaying];

        //Declares the proper general heights and places the pipes
        for(int i = 0; i < numPlayersPlaying; i++)
        {
            pipes[i] = Instantiate(pipePrefab);
            pipes[i].transform.SetParent(pipeSpawn.transform);

            //Gets the rect
            pipesRects[i] = pipes[i].GetComponent<RectTransform>();
            characters[i] = pipes[i].transform.Find("Character").
                gameObject.GetComponent<RectTransform>();
            pipes[i].transform.Find("Character").gameObject.GetComponent<Image>()
                .sprite = characterImages[(int)sortedPlayerData[i].character];
            pipeParts[i].Add(pipes[i].transform.Find("PipeBottom").gameObject.
                GetComponent<RectTransform>());
            pipeParts[i].Add(pipes[i].transform.Find("PipeTop").gameObject.
                GetComponent<RectTransform>());

            //Places the pipes
            pipesRects[i].anchoredPosition = (new Vector3(i * 106 -
                (numPlayersPlaying-1)*53, 0, 0));
            foreach(RectTransform rect in pipeParts[i])
            {
                rect.anchoredPosition = (new Vector3(0, -151.5f, 0));
            }
            pipesRects[i].localScale = new Vector3(1, 1, 1);

            //Declares the goal and starting heights
            goalHeights[i] = GoalLoc(sortedPlayerData[i].place);
            // This is -151.5, set just above, so every pipe starts from the same height.
            startHeights[i] = pipeParts[i][0].anchoredPosition.y;
        }
        StartCoroutine(animatePipes());     
    }

    //The function that animates the pipes
    public IEnumerator animatePipes()
    {
        float time = 0;
        // The exact comparison ends the loop because time is clamped to exactly 1; without the
        // clamp it could step past 1 and never stop.
        while(time != 1)
        {
            // Dividing by 6 makes the rise last six seconds whatever the frame rate.
            time += Time.deltaTime / 6;
            if(time > 1)
            {
                time = 1;
            }

            for(int i = 0; i < numPlayersPlaying; i++)
            {
                foreach(RectTransform rect in pipeParts[i])
                {
                    rect.anchoredPosition = (new Vector3(rect.anchoredPosition.x,
                        Mathf.Lerp(startHeights[i], goalHeights[i], time), 0));
                }
                characters[i].anchoredPosition = (new Vector3(0,
                    GetCharacterHeight(i), 0));
            }

            yield return null;
        }
    }

    //The function that smoothis the character from the first to second place
    //and so on
    private float GetCharacterHeight(int i)
    {
        if(sortedPlayerData[i].place == numPlayersPlaying)
        {
            float totalRise = Mathf.Abs(goalHeights[i]-startHeights[i]);
            float remainingRise = Mathf.Abs(goalHeights[i] -
                pipeParts[i][0].anchoredPosition.y);
            // This is 0 at the start and 1 when the pipe reaches its goal, so the last-place
            // character rises from -120 to its goal height + 144 in step with the pipe. It is NaN
            // if the goal height equals the start height.
            float rawChange = 1 - (remainingRise / totalRise); 
            return Mathf.Lerp(-120, goalHeights[i] + 144,rawChange);
        }
        else
        {
            // The character rides 144 above the pipe parts but never goes below 25.
            return Mathf.Max(25, pipeParts[i][0].anchoredPosition.y + 144);
        }
    }
    
    //Get the rects' goal height based on the players place
    private float GoalLoc(int place)
    {
        // With one player this divides by zero: change becomes infinity and (place - 1) * change
        // is 0 * infinity, which is NaN. With two or more, place 1 maps to 92.6 and the last place
        // to -38.3; for example, with four players place 2 gives a lerp factor of 1/3, about 49.0.
        float change = 1f / (numPlayersPlaying - 1);
        return Mathf.Lerp(92.6f, -38.3f, (place - 1f) * change);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
