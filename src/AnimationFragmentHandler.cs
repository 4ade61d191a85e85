using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

//the backbone of the game
//Holds the animation fragment queue used for Coroutines.  It is a queue that program controllably takes fragments from
//an animation fragment is a small piece of an animation.  Say you want to move the player.  Then find an action that sets off a sound, then go back to moving.  That would require 3 animation fragments
//All animation fragments (and only animation fragments) called by agents are guaranteed to be the only thing running in the game
//This allows all animation fragment code to set or reset the board state without adabting to random interruptions
//Control keeps track of things like the current player number, the dice value, and if a specific player has the shine.  Since their is almost always only one player doing anything, control always refers to the player in question

public class AnimationFragmentHandler : MonoBehaviour
{ 
    Control control;
    public int activeCoroutines;

    /// <summary>
    /// Counts running coroutines; stillActive is true while any one is running.
    /// </summary>
    public void startingCoroutine() {
        activeCoroutines += 1;
    }

    public void endingCoroutine() {
        activeCoroutines -= 1;
    }

    public bool stillActive() => activeCoroutines > 0;

    void Start()
    {
        control = FindObjectOfType<Control>();
    }

    void Update()
    {

    }
    
    //animation fragment queue needed to store dynamic coroutines called in a list
    List<AnimationFragment> animationFragmentQueue = new List<AnimationFragment>();
    List<int[]> animationFragmentQueueArgs = new List<int[]>();
    //put an animation fragment in the queue with the appropriate arguments
    public void EnqueueFragmentFront(AnimationFragment frag, int[] args) {
        animationFragmentQueue.Insert(0, frag);
        animationFragmentQueueArgs.Insert(0, args);
    }
    //for animation fragments that are to take place after
    public void EnqueueFragmentBack(AnimationFragment frag, int[] args) {
        animationFragmentQueue.Add(frag);
        animationFragmentQueueArgs.Add(args);
    }
    //pop an animation fragment off the front of the queue
    public void StartNext()
    {
        if (animationFragmentQueue.Count == 0) {
            if (control.stillPlaying()) {
                control.startNextPlayerTurn();
            }
        } else {
            AnimationFragment next = animationFragmentQueue[0];
            // The fragment list and the args list are always changed together, so index 0 of each
            // stays paired.
            animationFragmentQueue.RemoveAt(0);
            int[] nextArgs = animationFragmentQueueArgs[0];
            animationFragmentQueueArgs.RemoveAt(0);
            StartCoroutine(next(nextArgs));
        }
    }

    //clears the animation fragment queue of everything that was about to start after the current fragment (used by end fragment)
    public void clearFromEndFragment() {
        // Replacing the lists drops every pending fragment and its args at once. A fragment
        // already running is not stopped.
        animationFragmentQueue = new List<AnimationFragment>();
        animationFragmentQueueArgs = new List<int[]>();
    }
    //all animation fragments take an array args that represent the variable number of arguments type int that they take.  Coroutines don't accept parameters
    //otherwise this is an animation fragment
    public delegate IEnumerator AnimationFragment(int[] parms);
}
