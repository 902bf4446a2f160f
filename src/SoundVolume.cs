using System;

/// <summary>
/// The player's sound settings: volumes from 0 to 1 and mute switches for music and effects.
/// </summary>
[Serializable]
public class SoundVolume
{
	public float bgm = 1f;
	public float se = 1f;
	public bool bgm_mute = false;
	public bool se_mute = false;
}
