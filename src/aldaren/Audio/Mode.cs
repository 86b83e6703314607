namespace aldaren.Audio
{
	/// <summary>
	/// How an AudioGroup picks its next clip: at random, or one after another.
	/// </summary>
	public enum Mode
	{
		Random,
		Sequence
	}
}
