/*
 * Produces a list of tutorial phases on demand.
 */
using System.Collections.Generic;

public interface ITutorialPhaseGenerator {

	IList<TutorialPhase> GeneratePhases ();
}
