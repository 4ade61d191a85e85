// Example host: the Unity player's part for the game's scripts. It builds the scenes (Scenes.cs), runs frames
// at 60 to a game second without real waiting, and takes one line of standard input as a person's action
// whenever the game waits for one. Usage: Example [first scene, default Menu] [frame limit].
using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static void Main(string[] args)
    {
        Scenes.Register();
        int limit = args.Length > 1 ? int.Parse(args[1]) : int.MaxValue;
        Host.LoadScene(args.Length > 0 ? args[0] : "Menu");
        Waiting waiting = new Waiting();
        for (int frame = 0; frame < limit; frame++)
        {
            Host.Frame();
            if (!waiting.ForPerson()) continue;
            string line = Console.ReadLine();
            if (line == null) break;
            Act(line.Trim());
        }
    }

    /// <summary>
    /// In InGame the game waits once input is allowed and the guidance text has finished typing;
    /// the other scenes wait once the last line's texts, and those of a scene it loaded, are written.
    /// </summary>
    public class Waiting
    {
        bool allowedBefore;
        string guidanceBefore;
        string sceneBefore;
        int loadedAt, readAt = -1;

        public bool ForPerson()
        {
            if (Host.scene != sceneBefore) loadedAt = Host.frameCount;
            sceneBefore = Host.scene;
            if (Host.scene != "InGame")
            {
                if (Host.frameCount != readAt && Host.frameCount < Math.Max(loadedAt, readAt) + 2) return false;
                readAt = Host.frameCount;
                return true;
            }
            bool allowed = InputAllowed.inputAllowed();
            GameObject guidance = GameObject.Find("Guidance");
            string text = guidance == null ? null : guidance.GetComponent<Text>().text;
            bool settled = allowed && allowedBefore && text == guidanceBefore;
            allowedBefore = allowed;
            guidanceBefore = text;
            return settled;
        }
    }

    /// <summary>
    /// An active object's name clicks it; a shown text clicks the Button showing it; "name = number"
    /// sets that Slider.
    /// </summary>
    public static bool Act(string line)
    {
        Match slider = Regex.Match(line, @"^(.+?)\s*=\s*(-?[0-9.]+)$");
        if (slider.Success)
        {
            GameObject target = GameObject.Find(slider.Groups[1].Value);
            if (target != null && target.GetComponent<Slider>() != null)
            {
                target.GetComponent<Slider>().value = float.Parse(slider.Groups[2].Value, System.Globalization.CultureInfo.InvariantCulture);
                return true;
            }
        }
        GameObject named = GameObject.Find(line);
        if (named != null)
        {
            Host.Click(named);
            return true;
        }
        foreach (GameObject go in Host.Objects().Where(o => o.activeInHierarchy))
        {
            Text text = go.GetComponent<Text>();
            if (text == null || text.text != line) continue;
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                if (t.GetComponent<Button>() != null)
                {
                    Host.Click(t.gameObject);
                    return true;
                }
            }
        }
        Console.WriteLine("Not on screen: " + line);
        return false;
    }
}
