/*
 * Adds a lazy Fisher-Yates shuffle to any sequence.
 */
using System.Collections.Generic;
using System.Linq;
using System;

public static class EnumerableExtensions {
	public static IEnumerable<T> Shuffle<T>(this IEnumerable<T> source) {
		return source.Shuffle(new Random());
	}
	
	public static IEnumerable<T> Shuffle<T>(this IEnumerable<T> source, Random rng) {
		// Checked outside the iterator so bad arguments throw at the call, not on first
		// enumeration.
		if (source == null) throw new ArgumentNullException("source");
		if (rng == null) throw new ArgumentNullException("rng");
		
		return ShuffleIterator(source, rng);
	}
	
	private static IEnumerable<T> ShuffleIterator<T>(this IEnumerable<T> source, Random rng) {
		var buffer = source.ToList();
		for (int i = 0; i < buffer.Count; i++) {
			// Picks from the unused tail, then moves buffer[i] into the gap so it can still be
			// chosen.
			int j = rng.Next(i, buffer.Count);
			yield return buffer[j];
			
			buffer[j] = buffer[i];
		}
	}
}
