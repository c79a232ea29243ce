namespace ValroNex.Match3
{
	public enum ShuffleResult
	{
		None,
		Success,	//after shuffle we have new chips that compose 'quad' or 'pentagon'
		Failure,	//after shuffle we have chips that only compose 'three'
		NoChips = 4,	//there is no chips that may be changed, because of empty cells or blockers(chains)
		NoMoves = 3,
	}
}
