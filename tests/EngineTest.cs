using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GalriVo.Inverse.Tests
{
	/// <summary>
	/// The tests share the engine's static state, so each starts and ends with it cleared.
	/// </summary>
	public abstract class EngineTest : IDisposable
	{
		protected EngineTest()
		{
			EngineLoop.Reset();
			PlayerPrefs.DeleteAll();
		}

		public virtual void Dispose()
		{
			EngineLoop.Reset();
			PlayerPrefs.DeleteAll();
		}
	}
}
