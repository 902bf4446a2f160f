/*
 * Draws two scores with one digit sprite per place, each sprite named by its digit. For 12 and 7,
 * A1 shows 1, A2 shows 2, B1 shows 7 and B2 is hidden; numbers above 99 show only their first two
 * digits.
 */
using UnityEngine;

public class BBScoreResult : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}

	public void Set(int a, int b){
		if (a < 10) {
			transform.FindGo ("A1").SetActive (false);
			transform.FindSprite ("A2").spriteName = a.ToString ();
		} else {
			transform.FindGo ("A1").SetActive (true);
			transform.FindSprite ("A1").spriteName = a.ToString().Substring(0,1);
			transform.FindSprite ("A2").spriteName = a.ToString().Substring(1,1);
		}

		if (b < 10) {
			transform.FindGo ("B2").SetActive (false);
			transform.FindSprite ("B1").spriteName = b.ToString ();
		} else {
			transform.FindGo ("B2").SetActive (true);
			transform.FindSprite ("B1").spriteName = b.ToString().Substring(0,1);
			transform.FindSprite ("B2").spriteName = b.ToString().Substring(1,1);
		}
	}
}
