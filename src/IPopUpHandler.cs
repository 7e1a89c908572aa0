/*
 * CanShowPopUp takes a probability, and ShowPopUp reports a boolean result through its callback.
 */
using UnityEngine;
using System;

public interface IPopUpHandler
{
    bool CanShowPopUp(float prob);
    void ShowPopUp(Action<bool> onComplete);
}
