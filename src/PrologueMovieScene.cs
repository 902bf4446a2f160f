/*
 * Plays a prologue animation as a chain of clips and then waits for a tap before fading to
 * PrologueScene. Each clip's end callback starts the next clip, and a tap can skip the whole chain
 * at any time.
 */
using UnityEngine;
using Library_SpriteStudio;

public class PrologueMovieScene : SceneObject 
{
	[SerializeField]
	private SSController sc;

	private bool finish;
	private bool is_taped;
	private int index = 1;

	private void Awake()
	{		
		this.is_hide_footer = true;
		this.is_hide_header = true;
		this.is_end_fade = false;
		this.OnAwake();
	}

	private void Start()
	{
		this.OnStart();
		this.Play();
	}
	private bool Callback (GameObject obj) {
		// Clips 1 to 4 chain through this callback; when clip 4 ends, index reaches 5, and clip 5
		// is played with no callback, which ends the chain.
		this.index++;
		if (this.index == 5) {
			this.finish = true;
			this.sc.Play(5, 0, 0, null);
			return true;
		}
		this.Play();
		return true;
	}

	private void Play()
	{
		this.sc.Play(index, 1, 0, this.Callback);
	}

	public void OnTap()
	{
		// is_taped stops a second scene change here or in Update.
		if (this.is_taped) return;
		this.is_taped = true;
		this.sc.Stop();
		SingletonMonoBehaviour<SceneManager>.Instance.ChangeFadeScene("PrologueScene");
	}

	private void Update()
	{
		this.OnUpdate();
		// A tap is read here only after the chain has reached clip 5.
		if (!this.finish) {
			return;
		}
		if (!this.is_taped && Input.GetMouseButtonDown(0)) {
			this.is_taped = true;
			SingletonMonoBehaviour<SceneManager>.Instance.ChangeFadeScene("PrologueScene");
		}
	}
}
