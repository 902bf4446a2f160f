/*
 * Declares references to three tip objects and two rows of nine labels, a1 to a9 and b1 to b9;
 * Awake is empty.
 */
using UnityEngine;

public class BBOrder : MonoBehaviour {
	GameObject tip1;
	GameObject tip2;

	GameObject tip;

	UILabel a1;
	UILabel a2;
	UILabel a3;
	UILabel a4;
	UILabel a5;
	UILabel a6;
	UILabel a7;
	UILabel a8;
	UILabel a9;

	UILabel b1;
	UILabel b2;
	UILabel b3;
	UILabel b4;
	UILabel b5;
	UILabel b6;
	UILabel b7;
	UILabel b8;
	UILabel b9;

	// Use this for initialization
	void Awake () {
	}
}
