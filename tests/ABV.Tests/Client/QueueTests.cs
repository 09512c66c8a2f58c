/*
 * Each test queues Step commands on a fresh MessageManager and reads the started log to see which
 * commands have begun. A Step records its name, runs its optional callback and then stays pending
 * until the test resolves or rejects its Done. This lets a test settle each command at a chosen
 * moment. Callbacks that queue further commands from inside Execute show how work added while a
 * command runs is ordered. A constructor call to Host.Reset gives each test its own empty
 * temporary directory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Assets.Scripts.Commands;
using Promises;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace ABV.Tests.Client
{
    /// <summary>
    /// The message manager's three queues, driven through MessageManager's TryDisplay,
    /// TryInteraction and TryRequest with small commands that log when they start and settle when
    /// the test says so.
    /// </summary>
    public class QueueTests
    {
        /// <summary>
        /// Names in the order their Execute was called; every Step of this class appends here, so
        /// assertions compare the whole run.
        /// </summary>
        private readonly List<string> started = new List<string>();
        private readonly MessageManager manager;

        public QueueTests()
        {
            // A new Guid per test class instance keeps the directories of separate tests apart.
            Host.Reset(Path.Combine(Path.GetTempPath(), "abv-tests-" + Guid.NewGuid().ToString("N")));
            manager = new GameObject("MessageManager").AddComponent<MessageManager>();
        }

        /// <summary>
        /// Execute never settles by itself: the returned promise stays pending until the test calls
        /// Done.Resolve or Done.Reject.
        /// </summary>
        private sealed class Step : ICommand
        {
            private readonly string name;
            private readonly List<string> started;
            private readonly Action onStart;
            public readonly Deferred<Exception> Done = new Deferred<Exception>();

            public Step(string name, List<string> started, Action onStart = null)
            {
                this.name = name;
                this.started = started;
                this.onStart = onStart;
            }

            public Promise<Exception> Execute()
            {
                started.Add(name);
                if (onStart != null)
                {
                    // Runs after the name is logged, so a command queued here is logged after this
                    // one if it starts at once.
                    onStart();
                }
                return Done.Promise();
            }

            public string MessageAsString()
            {
                return name;
            }
        }

        private Step NewStep(string name, Action onStart = null)
        {
            return new Step(name, started, onStart);
        }

        [Fact]
        public void DisplaysRunOneAtATimeInOrderAndOnesQueuedWhileOneRunsWait()
        {
            var queuedByA = NewStep("queued by a");
            // Queuing from inside a's Execute puts "queued by a" ahead of b, which is queued only
            // after a has started.
            var a = NewStep("a", () => manager.TryDisplay(queuedByA));
            var b = NewStep("b");
            manager.TryDisplay(a);
            manager.TryDisplay(b);
            Assert.Equal(new[] { "a" }, started);

            a.Done.Resolve();
            // b waits for the command queued before it, which shows the display queue is strictly
            // first in, first out.
            Assert.Equal(new[] { "a", "queued by a" }, started);

            // A rejected display is over too: the queue goes on.
            queuedByA.Done.Reject(new InvalidOperationException("shown wrong"));
            Assert.Equal(new[] { "a", "queued by a", "b" }, started);
        }

        [Fact]
        public void AMoveIsHeldWhileDisplaysRunOrWaitAndHoldsTheDisplaysItCauses()
        {
            var display = NewStep("display");
            var laterDisplay = NewStep("later display");
            var causedByMove = NewStep("caused by move");
            // The display this move causes is only queued once the move itself starts.
            var move = NewStep("move", () => manager.TryDisplay(causedByMove));

            manager.TryDisplay(display);
            manager.TryInteraction(move);
            manager.TryDisplay(laterDisplay);
            Assert.Equal(new[] { "display" }, started);

            display.Done.Resolve();
            // The later display overtakes the move: a queued move waits until no display is
            // running or waiting.
            Assert.Equal(new[] { "display", "later display" }, started);

            laterDisplay.Done.Resolve();
            Assert.Equal(new[] { "display", "later display", "move" }, started);

            move.Done.Resolve();
            // The caused display is held until the move settles, not merely until it starts.
            Assert.Equal(new[] { "display", "later display", "move", "caused by move" }, started);
        }

        [Fact]
        public void RequestsRunOneAfterAnotherBesideTheDisplays()
        {
            var display = NewStep("display");
            var first = NewStep("first request");
            var second = NewStep("second request");

            manager.TryDisplay(display);
            manager.TryRequest(first);
            manager.TryRequest(second);
            // The first request starts while the display is still pending, so requests do not wait
            // on displays; the second request waits for the first.
            Assert.Equal(new[] { "display", "first request" }, started);

            first.Done.Resolve();
            Assert.Equal(new[] { "display", "first request", "second request" }, started);
        }

        [Fact]
        public void EmptyQueuesDropsWaitingCommandsAndALateSettleStartsNothing()
        {
            var running = NewStep("running");
            manager.TryDisplay(running);
            manager.TryDisplay(NewStep("dropped"));
            manager.TryInteraction(NewStep("dropped move"));

            // Both the waiting display and the waiting move are dropped; "running" is still
            // pending.
            manager.EmptyQueues();
            var next = NewStep("next");
            manager.TryDisplay(next);
            // After emptying, a new display starts at once even though "running" has not settled.
            Assert.Equal(new[] { "running", "next" }, started);

            var afterNext = NewStep("after next");
            manager.TryDisplay(afterNext);
            running.Done.Resolve();
            // The late settle of "running" must not start "after next", which waits on "next".
            Assert.Equal(new[] { "running", "next" }, started);

            next.Done.Resolve();
            Assert.Equal(new[] { "running", "next", "after next" }, started);
        }
    }
}
