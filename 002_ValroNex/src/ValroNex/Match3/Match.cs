/*
 * Match searches on a field for lines, for squares, or for both, each returning a list of
 * MatchLine.
 */
using System.Collections.Generic;

namespace ValroNex.Match3
{
	public interface Match
	{
		List<MatchLine> FindLines(Field tempField);
		List<MatchLine> FindSquares(Field tempField);
		List<MatchLine> FindLinesAndSquares(Field tempField);
	}
}
