// Base of every test: a fresh engine, booted as the game starts.
using System;
using UnityEngine;

public abstract class EngineTest : IDisposable
{
	protected EngineTest ()
	{
		Engine.Reset ();
		Engine.Boot ();
	}

	public void Dispose ()
	{
		Engine.Reset ();
	}
}
