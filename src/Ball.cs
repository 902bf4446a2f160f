/*
 * Simulates a pitched ball in its own x, y, z space and draws the ball and its shadow with a
 * simple perspective scale. Play resets the pitch, and Update advances whichever flight mode is
 * active. A first tap during the pitch switches to a hit or a home-run flight, depending on how
 * near z is to -10. Each flight ends in READY, and Play is scheduled again 1.4 seconds later.
 */
using UnityEngine;

public class Ball : MonoBehaviour {

	bool is_tap;

	enum Mode
	{
		READY,
		THROW,
		HIT,
		HOMEUN
	}

	Mode m;

	float g = 0.98f;
	float k = 0.99f;

	float dz = 400;
	float dy = 50;

	Vector3 dv = new Vector3(0, 26, -12);
	Vector3 hv = new Vector3(0, 50, 40);
	Vector3 bv = new Vector3(0, 10, 20);

	Vector3 v;

	float z;
	float y;
	float x;

	Transform shd;

	float s1;

	// Use this for initialization
	void Start () {
		shd = transform.Find ("../Shadow");
		s1 = Mathf.Cos (Radian (40.0f));
		Invoke ("Play", 1.5f);
	}

	public void Play()
	{
		is_tap = false;
		x = 0;
		z = (int)dz;
		y = (int)dy;
		v = dv;
		m = Mode.THROW;
	}
	
	// Update is called once per frame
	void Update () {
		if (m == Mode.READY) {
			return;
		}
		if (m == Mode.THROW) {
			_Throw();
			if (z < -200) {
				m = Mode.READY;
				Invoke("Play", 1.4f);
			}

		} else if (m == Mode.HOMEUN) {
			_Homerun();
			if (y < 0) {
				m = Mode.READY;
				Invoke("Play", 1.4f);
			}

		} else if (m == Mode.HIT) {
			_Hit ();
			if (y < 0) {
				m = Mode.READY;
				Invoke("Play", 1.4f);
			}
		}

		if (!is_tap && m == Mode.THROW && Input.GetMouseButton(0)) {
			is_tap = true;
			Debug.Log("down="+z);
			// isRange(z, -10, 10) means -20 < z < 0. For z = -15, v.x = -(-15+10)*2 = 10, so the
			// sideways speed grows with the distance from -10.
			if (isRange (z, -10, 10)) {//  ホームラン
				m = Mode.HOMEUN;
				v = hv;
				v.x = -(z+10)*2;
			} else if (isRange(z, -10, 20)) {//ヒット
				m = Mode.HIT;
				v = bv;
				v.x = -(z+10)*2;
			}
		}

		_Update ();
	}

	void _Hit()
	{
		v.x = v.x * k;
		v.y = v.y * k * k - g;
		v.z = v.z * k;

		x += v.x;
		z += v.z;
		y += v.y;
	}

	void _Homerun()
	{
		v.x = v.x * k;
		v.y = v.y * k * k - g;
		v.z = v.z * k;

		x += v.x;
		z += v.z;
		y += v.y;
	}

	void _Throw () {
		v.z = v.z * k;
		v.y = v.y * k - g;

		z += v.z;
		y += v.y/4;
	}

	void _Update()
	{
		Vector3 vz = shd.localPosition;
		vz.x = 60 + x * _zScale(300);
		vz.y = (int)(s1*z - Screen.height + 100) * _zScale(300);
		shd.localPosition = vz;

		vz.y += y*_zScale(600);
		transform.localPosition = vz;
	}

	/// <summary>
	/// Gives the perspective factor: 1 at z = 0 and 0.5 at z = s.
	/// </summary>
	float _zScale(float s)
	{
		return s / (s+z);
	}

	bool    isRange(float a, float b, float r)
	{
		return a < b+r && a > b-r;
	}

	float Radian(float angle)
	{
		return angle / 180.0f * Mathf.PI;
	}
}
