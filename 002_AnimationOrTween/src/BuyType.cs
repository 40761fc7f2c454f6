/*
 * Names three purchase currencies, with explicit values starting at 1.
 */
using UnityEngine;

public enum BuyType
{
    Gold = 1,
    Diamand = 2,
    Shell = 3
}
