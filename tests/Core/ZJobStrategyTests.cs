/*
 * Tests ZJobStrategyResolver, which holds strategies that each pair a condition with a job factory
 * under a priority. GetJob is expected to check conditions from the highest priority down and call
 * the factory of the first one that holds, without checking any lower one. The test calls GetJob
 * twice, once before and once after RemoveAll, and tracks both the factories called and the number
 * of checks.
 */
using System;
using System.Collections.Generic;
using FenriNo.Menu.Strategy;
using JalriNor;
using JalriNor.Skeleton;
using UnityEngine;
using Xunit;

namespace FenriNo.Tests.Core
{
    [Collection("EngineLoop")]
    public class ZJobStrategyTests : IDisposable
    {
        public ZJobStrategyTests()
        {
            EngineLoop.Reset();
        }

        public void Dispose()
        {
            EngineLoop.Reset();
        }

        /// <summary>
        /// Counts calls to Check so the test can show which conditions were evaluated.
        /// </summary>
        private class CountingCondition : ZCondition
        {
            public bool value;
            public int checks;

            public override bool Check()
            {
                checks++;
                return value;
            }
        }

        [Fact]
        public void ResolverMakesTheJobOfTheHighestPriorityConditionThatHoldsAndChecksNoLowerOne()
        {
            var tutorial = new CountingCondition { value = false };
            var firstVisit = new CountingCondition { value = true };
            var always = new CountingCondition { value = true };
            var made = new List<string>();
            var resolver = ZNewGlob<ZJobStrategyResolver>.instance;
            // Priorities: tutorial 10 (false), firstVisit 1 (true), always 0 (true). Registration
            // order differs from priority order on purpose, so that order alone cannot explain the
            // result.
            resolver.Add(new ZJobStrategy(always, () => { made.Add("lobby"); return new ZJobSequenceBreakable(); }), 0);
            resolver.Add(new ZJobStrategy(tutorial, () => { made.Add("tutorial"); return new ZJobSequenceBreakable(); }), 10);
            resolver.Add(new ZJobStrategy(firstVisit, () => { made.Add("first"); return new ZJobSequenceBreakable(); }), 1);

            // First call: tutorial is checked once and fails, then firstVisit holds and "first" is
            // made; always is not checked.
            ZIJob job = resolver.GetJob();
            // Removes the priority 1 strategy; the test then expects its condition to be detached.
            resolver.RemoveAll(1);
            // Second call: tutorial is checked a second time, then always holds and "lobby" is
            // made, giving always one check in total.
            resolver.GetJob();

            Assert.NotNull(job);
            Assert.Equal(new[] { "first", "lobby" }, made);
            Assert.Equal(2, tutorial.checks);
            Assert.Equal(1, always.checks);
            Assert.False(firstVisit.isAttached);
            Assert.True(always.isAttached);
        }
    }
}
