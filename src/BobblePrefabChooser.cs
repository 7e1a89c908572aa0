/*
 * Shows exactly one of two gender variants and snaps the shown one back to its parent's origin.
 */
using UnityEngine;
using UnityEngine.UI;

public class BobblePrefabChooser : MonoBehaviour
{
    public GameObject _Male;
    public GameObject _Female;

    public void ChooseBobblePrefab(string gender)
    {
        // The match is case-sensitive, so "Male", null or an empty string all fall to the female
        // branch.
        if (gender == "male")
        {
            _Male.SetActive(true);
            _Female.SetActive(false);
            _Male.transform.localPosition = Vector3.zero;
        }
        else
        {
            _Male.SetActive(false);
            _Female.SetActive(true);
            _Female.transform.localPosition = Vector3.zero;
        }
    }
}
