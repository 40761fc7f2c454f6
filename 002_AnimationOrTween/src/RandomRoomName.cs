/*
 * Shows a random default room name on Start: a random entry plus a number from 0 to 999, e.g. "B"
 * and 42 give "B42".
 */
using UnityEngine;

public class RandomRoomName : MonoBehaviour
{
    public string[] randomNames;
    public int currentNum;
    public UILabel currenLabel;

    private string currentName = "Room0";

    void Start()
    {
        currentNum = Random.Range(0, randomNames.Length);
        currentName = randomNames[currentNum] + Random.Range(0, 1000);
        currenLabel.text = currentName;
    }
}
