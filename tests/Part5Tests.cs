// Jobs of ../shared/jobs/part5.md.
using UnityEngine;
using Xunit;

public class Part5Tests : EngineTest
{
	[Fact]
	public void J_SimulatedMemory ()
	{
		var memory = new SimulatedMemory ();
		memory.SetLockedMemory (0, 0, "AB");
		Assert.Equal (66, memory.GetValue (0, 1));

		memory.SetMemory (0, 1, 7);
		Assert.Equal (66, memory.GetValue (1));
		memory.UnlockMemory (0, 0, 2);
		memory.SetMemory (0, 1, 7);
		Assert.Equal (7, memory.GetValue (0, 1));

		var copy = new SimulatedMemory ();
		Assert.False (copy.MemoryEquals (memory));
		copy.CopyState (memory);
		Assert.True (copy.MemoryEquals (memory));
	}

	[Fact]
	public void J_TranslationIDs ()
	{
		var ids = ScriptableObject.CreateInstance<TranslationIDs> ();
		Assert.Equal (-1, ids.GetTranslation (3));
		Assert.Equal (4, ids.translationIDs.Count);
		Assert.False (ids.HasTranslation (3));

		ids.SetTranslation (3, 77);
		Assert.True (ids.HasTranslation (3));
		Assert.Equal (77, ids.GetTranslation (3));
	}
}
