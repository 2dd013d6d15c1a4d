/*
 * Stores a pickup's point value; setScore scales it to 0.2 + 0.04 × Score per axis (score 5 gives
 * 0.4) and picks a random color.
 */
using UnityEngine;

public class ScoreBox : MonoBehaviour
{
	public int Score = 1;

	public void setScore(int score)
	{
		Score = score;
		transform.localScale=new Vector3(0.2f+Score*0.04f,0.2f+Score*0.04f,0.2f+Score*0.04f);
		Color randomColor =new Color(Random.Range(0f,1f),Random.Range(0f,1f),Random.Range(0f,1f));                
		GetComponent<MeshRenderer>().material.color =randomColor;

	}
}
