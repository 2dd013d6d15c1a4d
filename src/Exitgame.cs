/*
 * Makes quitting take two presses: ExitGame opens a 2.2 second window, Update shows r and raises
 * really during it, and a second ExitGame call inside that window quits.
 */
using UnityEngine;

public class Exitgame : MonoBehaviour
{
    private float confirmTime;
    private bool really;
    public GameObject r;

    void Start()
    {
        really = false;
        r.SetActive(false);
    }

    void Update()
    {
        if (confirmTime > 0f)
        {
            confirmTime -= Time.deltaTime;
            if (r.activeSelf == false)
            {
                r.SetActive(true);
            }
            really = true;
        }
        else if (really)
        {
            if (r.activeSelf == true)
            {
                r.SetActive(false);
            }
            really = false;
        }
    }

    public void ExitGame()
    {
        confirmTime = 2.2f;
		// Only Update sets really, so the first press never quits.
		if (really)
        	Application.Quit();
    }
}
