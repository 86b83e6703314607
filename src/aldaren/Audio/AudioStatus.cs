namespace aldaren.Audio
{
	/// <summary>
	/// The state of an AudioItem.
	/// </summary>
	public enum AudioStatus
	{
		Stopped,
		Playing,
		Paused,
		FadingIn,
		FadingOut
	}
}
