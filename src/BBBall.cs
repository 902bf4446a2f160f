/*
 * Animates a thrown or hit ball as a Go tween flow. The root transform travels to a target while
 * the child "Ball" rises and falls in local Y to fake an arc, and the "Shadow" child fades at the
 * end. Start caches both children and the starting position, then hides the object. Play builds
 * the flow, and its init handler shows the object and resets alphas. Init puts it back at the
 * start, and Update keeps the trail on the drawn ball each frame.
 */
using UnityEngine;

public class BBBall : MonoBehaviour
{
	Transform ball;
	Vector3 dv;
	GameObject shadow;

    [HideInInspector]
    public Vector3 left = new Vector3(-100,500,1);
    [HideInInspector]
    public Vector3 center = new Vector3(0,560,1);
    [HideInInspector]
    public Vector3 right = new Vector3(100,500,1);

	[SerializeField]
	SGTrail trail;

	// Use this for initialization
	void Start ()
	{
		ball = transform.Find("Ball");
		shadow = transform.FindGo("Shadow");
		// The starting local position is kept so Init can return the ball there after each play.
		dv = transform.localPosition;
		gameObject.SetActive(false);
	}

	public GoTweenFlow Play( Vector3 v, bool is_hit = false)
	{
		GoTweenFlow f = Factory.GoFlow();

		// A hit pushes the target 10% further out, so (100, 300) becomes (110, 330).
		if(is_hit) {
			v.x += v.x * 0.1f;
			v.y += v.y * 0.1f;
		}

		float height = 80;
		Vector3 v2 = v;
		float duration = 0.6f;

		// This test uses the already scaled target, so a hit aimed at y 220 (242 after scaling)
		// also gets 0.9 s instead of 0.6 s.
		if(v.y >= 240) {
			duration += 0.3f;
		}

		// v2 was copied before this, so only the main flight lands 30 units lower; the hit
		// follow-through starts from the unlowered copy.
		v.y -= 30;

		f.insert(0.05f, Factory.GoT(transform, duration, Factory.GoC().localPosition(v, false)));
		f.insert(0.05f, Factory.GoT(ball, duration/2f, Factory.GoC().vector3YProp("localPosition", height, false).setEaseType(GoEaseType.SineOut)));

		if(is_hit) {
			// The descent always starts at 0.3 s and lasts half the duration. Afterwards v2 is
			// scaled a second 10%, and the ball carries on there in 0.1 s before ball and shadow
			// fade over 0.2 s.
			f.insert(0.3f, Factory.GoT(ball, duration/2f, Factory.GoC().vector3YProp("localPosition", 0f, false).setEaseType(GoEaseType.SineIn)));

			v2.x += v2.x * 0.1f;
			v2.y += v2.y * 0.1f;
			f.insert(duration, Factory.GoT(ball, 0.10f, Factory.GoC().vector3YProp("localPosition", 20, false).setEaseType(GoEaseType.SineOut)));
			f.insert(duration, Factory.GoT(transform, 0.10f, Factory.GoC().localPosition(v2, false)));	
			f.insert(duration+0.1f, SGTweener.Fade(ball.gameObject, 0.2f, 0f));
			f.insert(duration+0.1f, SGTweener.Fade(shadow, 0.2f, 0f));

		} else {	
			f.insert(0.3f, Factory.GoT(ball, 0.3f, Factory.GoC().vector3YProp("localPosition", 20, false).setEaseType(GoEaseType.SineIn)));
			f.insert(0.6f, SGTweener.Fade(shadow, 0.2f, 0f));
		}

		// The object becomes visible and its alphas reset only when the flow actually starts, not
		// when Play builds it.
		f.setOnInitHandler(GoInit);

		return f;
	}

	void GoInit(AbstractGoTween g)
	{
		gameObject.SetActive(true);
		shadow.GetComponent<UIWidget>().alpha = 0.5f;
		ball.gameObject.GetComponent<UIWidget>().alpha = 1f;
	}

	public void Init()
	{
		transform.localPosition = dv;
		gameObject.SetActive(false);
	}

	void Update()
	{
		// The trail gets the root x, and the root y plus the ball's lift, which is where the ball
		// is drawn.
		trail.Sync(transform.localPosition.x, transform.localPosition.y + ball.transform.localPosition.y);
	}
}
