namespace AnimationOrTween
{
	// Possible actions on the tween
	public enum Direction
	{
		/// <summary>
		/// Reverse and Forward have opposite signs, Toggle is zero.
		/// </summary>
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}

	// When disabling an object, the tween can affect 'isActive'
	public enum DisableCondition
	{
		/// <summary>
		/// Values match Direction's signs.
		/// </summary>
		DisableAfterReverse = -1,
		DoNotDisable = 0,
		DisableAfterForward = 1,
	}

	// When enabling an object, the tween can force it to 'active' state
	public enum EnableCondition
	{
		DoNothing = 0,
		EnableThenPlay = 1,
		IgnoreDisabledState = 2,
	}
}
