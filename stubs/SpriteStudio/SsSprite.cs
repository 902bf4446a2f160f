// Stand-in for SpriteStudio's old player SsSprite, SsAnimation and SsAssetDatabase: a played animation ends on the next frame (the art is missing).
using System.Collections.Generic;
using UnityEngine;

public class SsAnimation : Object
{
}

// Knows every animation by name: each name gives a blank animation, the same one each time.
public class SsAssetDatabase : MonoBehaviour
{
	readonly Dictionary<string, SsAnimation> anims = new Dictionary<string, SsAnimation>();

	public SsAnimation GetAnime(string name)
	{
		SsAnimation anim;
		if (!anims.TryGetValue(name, out anim))
		{
			anim = new SsAnimation();
			anim.name = name;
			anims[name] = anim;
		}
		return anim;
	}
}

public class SsSprite : MonoBehaviour
{
	public delegate void AnimationCallback(SsSprite sprite);

	public SsAnimation Animation { get; set; }
	public AnimationCallback AnimationFinished;
	public float AnimFrame;
	public float StartFrame;
	public float EndFrame;
	// 0 plays for ever.
	public int PlayCount = 1;
	public Material[] _materials { get; set; }

	bool playing;
	float playTime;

	public void Play()
	{
		playing = true;
		playTime = Time.time;
	}

	public void Pause()
	{
		playing = false;
	}

	public bool IsPlaying()
	{
		return playing;
	}

	void Update()
	{
		if (!playing || PlayCount == 0 || Time.time <= playTime) return;
		playing = false;
		AnimFrame = EndFrame;
		if (AnimationFinished != null) AnimationFinished(this);
	}
}
