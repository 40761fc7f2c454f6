/*
 * Keeps one static reference, currentCheckBox, shared by every caller in the program.
 */
using UnityEngine;

public static class CheckBoxState
{
    public static GameObject currentCheckBox;
}
