/*
 * Option enums plus OnBeforeFocusEvent, a callback given the current focus distance that returns a
 * float; preset values step by ten.
 */
using UnityEngine;

namespace BeautifyEffect {
	public enum BEAUTIFY_QUALITY {
		BestQuality,
		BestPerformance,
		Basic
	}
	
	public enum BEAUTIFY_TMO {
		Linear = 0,
		ACES = 10		
	}
	
	public delegate float OnBeforeFocusEvent(float currentFocusDistance);

	public enum BEAUTIFY_PRESET {
		Soft = 10,
		Medium = 20,
		Strong = 30,
		Exaggerated = 40,
		Custom = 999
	}
}
