/*
 * Tests the frame loop and object model that the other tests run on. Coroutines wait on nested
 * enumerators, on started coroutines and on WaitForSeconds measured by the loop clock. Destroy
 * takes effect at the end of the frame, and deactivation stops coroutines. An added component gets
 * placeholder objects for its empty serialized references, and Instantiate clones an object along
 * with its references. Every test begins with EngineLoop.Reset, so frame counts start from the
 * same point.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace FenriNo.Tests.Engine
{
	// Every test that runs the engine stand-in's frame loop (static state) belongs to this collection.
	[CollectionDefinition("EngineLoop", DisableParallelization = true)]
	public class EngineLoopCollection
	{
	}

	[Collection("EngineLoop")]
	public class EngineLoopTests
	{
		public EngineLoopTests()
		{
			EngineLoop.Reset();
			EngineLoop.paced = false;
		}

		class Runner : MonoBehaviour
		{
			public readonly List<string> log = new List<string>();

			/// <summary>
			/// Logs the frame count at each resume point, so the test can check exactly when each
			/// kind of wait ends.
			/// </summary>
			public IEnumerator CoOuter()
			{
				log.Add("outer");
				yield return CoInner();
				log.Add("after inner " + Time.frameCount);
				yield return StartCoroutine(CoInner());
				log.Add("after started " + Time.frameCount);
				yield return new WaitForSeconds(0.5f);
				log.Add("after wait " + Time.frameCount);
			}

			/// <summary>
			/// Waits two frames.
			/// </summary>
			IEnumerator CoInner()
			{
				yield return null;
				yield return null;
			}

			/// <summary>
			/// Logs once per frame until it is stopped.
			/// </summary>
			public IEnumerator CoForever()
			{
				while (true)
				{
					log.Add("tick");
					yield return null;
				}
			}

			/// <summary>
			/// Records lifecycle callbacks so the tests can check that they run and in what order.
			/// </summary>
			void OnDisable() { log.Add("disable"); }
			void OnDestroy() { log.Add("destroy"); }
		}

		/// <summary>
		/// Holds serialized private fields, a public field and a private field without
		/// SerializeField, so the tests can show which ones receive placeholders.
		/// </summary>
		class Screen : MonoBehaviour
		{
			[SerializeField] private Text _title;
			[SerializeField] private Button _close;
			[SerializeField] private List<Button> _items;
			public Screen nested;
			private GameObject _notSerialized;

			public Text title { get { return _title; } }
			public Button close { get { return _close; } }
			public List<Button> items { get { return _items; } }
			public GameObject notSerialized { get { return _notSerialized; } }
		}

		[Fact]
		public void CoroutineWaitsForNestedEnumeratorsStartedCoroutinesAndSecondsOfTheLoopClock()
		{
			var runner = new GameObject("runner").AddComponent<Runner>();
			runner.StartCoroutine(runner.CoOuter());

			// Trace: "outer" is logged when the coroutine starts. The nested enumerator yields
			// twice, giving "after inner 2". The started coroutine takes two more frames, giving
			// "after started 4".
			EngineLoop.Run(4);
			Assert.Equal(new[] { "outer", "after inner 2", "after started 4" }, runner.log);

			// 0.5 s at 1/60 s a frame: 30 frames after frame 4.
			EngineLoop.Run(29);
			Assert.Equal(3, runner.log.Count);
			EngineLoop.Step();
			Assert.Equal("after wait 34", runner.log[3]);
		}

		[Fact]
		public void DestroyTakesEffectAtTheEndOfTheFrameAndStopsCoroutines()
		{
			var go = new GameObject("runner");
			var runner = go.AddComponent<Runner>();
			runner.StartCoroutine(runner.CoForever());
			// Destroy is deferred: the object still compares non-null until the next Step.
			Object.Destroy(go);

			Assert.True(go != null);
			EngineLoop.Step();
			Assert.True(go == null);
			Assert.True(runner == null);
			// One tick comes from the start and one from the stepped frame, then OnDisable and
			// OnDestroy run in that order.
			Assert.Equal(new[] { "tick", "tick", "disable", "destroy" }, runner.log);

			// No further ticks are expected, so destruction also stopped the coroutine.
			EngineLoop.Run(3);
			Assert.Equal(4, runner.log.Count);
		}

		[Fact]
		public void DeactivatingStopsCoroutinesAndCallsOnDisable()
		{
			var parent = new GameObject("parent");
			var runner = new GameObject("child").AddComponent<Runner>();
			runner.transform.SetParent(parent.transform);
			runner.StartCoroutine(runner.CoForever());

			// Deactivating the parent stops the child's coroutine and calls its OnDisable.
			// Reactivating it does not restart the coroutine, so only the first tick is logged.
			parent.SetActive(false);
			EngineLoop.Run(3);
			parent.SetActive(true);
			EngineLoop.Run(3);

			Assert.Equal(new[] { "tick", "disable" }, runner.log);
		}

		[Fact]
		public void AddedComponentGetsPlaceholdersForEmptySerializedReferences()
		{
			var screen = new GameObject("screen").AddComponent<Screen>();

			// The placeholder Text is named after the field and parented under the screen. The
			// serialized list comes back empty rather than null, while the unserialized field
			// stays null.
			Assert.Equal("_title", screen.title.name);
			Assert.Same(screen.transform, screen.title.transform.parent);
			Assert.Empty(screen.items);
			Assert.Null(screen.notSerialized);
			screen.title.text = "Hello";
			bool pressed = false;
			screen.close.onClick.AddListener(() => pressed = true);
			// Clicking the placeholder button invokes its onClick listeners.
			screen.close.OnPointerClick(null);
			Assert.True(pressed);

			// Placeholders of placeholders stop at a small depth.
			int depth = 0;
			for (Screen s = screen; s != null; s = s.nested)
				depth++;
			// The root screen plus three levels of nested placeholders give a depth of 4.
			Assert.Equal(4, depth);
		}

		[Fact]
		public void InstantiateCopiesSerializedFieldsAndPointsReferencesAtTheClones()
		{
			var screen = new GameObject("screen").AddComponent<Screen>();
			screen.title.text = "Title";

			// The clone gets "(Clone)" appended to its name and its own title, parented under the
			// clone, with the copied text.
			Screen copy = Object.Instantiate(screen);

			Assert.Equal("screen(Clone)", copy.name);
			Assert.NotSame(screen.title, copy.title);
			Assert.Same(copy.transform, copy.title.transform.parent);
			Assert.Equal("Title", copy.title.text);
		}
	}
}
