/*
 * Declares the AudioType category passed to PlayMusic, the Direct values SetFx reads, and
 * parameterless delegate types.
 */
using UnityEngine;

public enum AudioType{
	back,
	sound,
	voice,
	other,
}
public delegate void SetletterPosDelegate();
public delegate void ZhuaPinyinStoneHandle();
public delegate void CreatAnimaEventHandler();
public delegate void UpdateM_nameEventHandler();
public enum Direct
{
	left,
	right,
}
