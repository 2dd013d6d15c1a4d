/*
 * Activates the sp object when the button is clicked.
 */
using UnityEngine;

public class serverbutton : MonoBehaviour {
    public GameObject sp;

    public void OnClicked()
    {
        sp.SetActive(true);
    }
}
