/*
 * Activates a random ad object from the list, never the index shown last, and can hide that last
 * one.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class OwnAddManager : MonoBehaviour {

    public List<GameObject> addsList;
    private int lastActiveAddID;

    public void RandomAdd()
    {
        int randNumb = GetRandomNumber();
        while (randNumb == lastActiveAddID)
            randNumb = GetRandomNumber();

        addsList[randNumb].SetActive(true);
        lastActiveAddID = randNumb;
    }

    private int GetRandomNumber()
    {
        // Truncation maps 0..6.9 to indices 0 through 6, so the list needs seven entries.
        return (int)UnityEngine.Random.Range(0f, 6.9f);
    }

    public void CloseActiveAdd()
    {
        addsList[lastActiveAddID].SetActive(false);
    }
}
