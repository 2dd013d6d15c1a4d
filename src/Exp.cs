using UnityEngine;

/// <summary>
/// "+score" popup over a collected score box. It rises for a second, then goes back, hidden, under
/// its pool.
/// </summary>
public class Exp : MonoBehaviour
{
	TextMesh tm;
	Transform pool;
	float timeLeft;
	private Vector3 up = new Vector3(0f, 2f, 0f);

	/// <summary>
	/// The caller takes the popup out of the pool right after this, so it is handed back only in
	/// Update.
	/// </summary>
	public void Setting(int score, Vector3 position, Transform pool)
	{
		if (tm == null)
			tm = GetComponent<TextMesh>();
		this.pool = pool;
		tm.text = "+" + score;
		transform.position = position + up;
		timeLeft = 1f;
		gameObject.SetActive(true);
	}

	void Update()
	{
		transform.position += up * Time.deltaTime;
		timeLeft -= Time.deltaTime;
		if (timeLeft <= 0f)
		{
			gameObject.SetActive(false);
			transform.parent = pool;
		}
	}
}
