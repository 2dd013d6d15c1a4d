using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a message on the alert Text for some seconds, then clears it. The type picks the colour:
/// 1 your kill, 2 your death or a warning, 3 a notice.
/// </summary>
public class AlertText : MonoBehaviour
{
	Text t;

	/// <summary>
	/// Finds the Text on first use, so it also works before this component's Awake has run.
	/// </summary>
	public void setText(string text, int type, float seconds)
	{
		if (t == null)
			t = GetComponent<Text>();
		t.text = text;
		if (type == 1)
		{
			t.color = Color.yellow;
		}
		else if (type == 2)
		{
			t.color = Color.red;
		}
		else
		{
			t.color = Color.white;
		}
		// A newer message restarts the timer, so it stays for its own full time.
		CancelInvoke("clear");
		Invoke("clear", seconds);
	}

	void clear()
	{
		t.text = string.Empty;
	}
}
