/*
 * Unit tests of EventDispatcher and MovePath that run without the player or the server.
 */
using System.Collections.Generic;
using IxneNo.Core;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class CoreTests
    {
        [Fact]
        public void HandlersRemovedDuringADispatchDoNotSkipOrRepeatOthers()
        {
            var dispatcher = new EventDispatcher();
            var calls = new List<string>();
            IxneNo.Core.EventHandler a = null, b = null, c = null;
            // a removes itself and b removes c during the same SendEvent, to check that removals
            // in the middle of a dispatch neither skip nor repeat other handlers.
            a = _ => { calls.Add("a"); dispatcher.RemoveListener(eEvent.Role_OnRelive, a); };
            b = _ => { calls.Add("b"); dispatcher.RemoveListener(eEvent.Role_OnRelive, c); };
            c = _ => calls.Add("c");
            dispatcher.AddListener(eEvent.Role_OnRelive, a);
            dispatcher.AddListener(eEvent.Role_OnRelive, b);
            dispatcher.AddListener(eEvent.Role_OnRelive, c);
            dispatcher.SendEvent(eEvent.Role_OnRelive);
            Assert.Equal(new[] { "a", "b" }, calls);   // c was removed before its turn
            dispatcher.SendEvent(eEvent.Role_OnRelive);
            // On the second send a and c are both gone, so only b runs and the list grows to a, b,
            // b.
            Assert.Equal(new[] { "a", "b", "b" }, calls);
        }

        [Fact]
        public void APathKeepsItsPointsAsItGrows()
        {
            var path = new MovePath();
            // Adds seven corners, from x = 1 to x = 7, all on the x axis.
            for (int i = 1; i <= 7; i++) path.AddCorner(i, 0, 0);
            var copy = new MovePath();
            copy.Copy(path);
            var v = Vector3.zero;
            Assert.True(copy.TryGetCorner(0, ref v));
            Assert.Equal(1, v.x);
            Assert.True(copy.TryGetCorner(6, ref v));
            Assert.Equal(7, v.x);
            // Every corner is on the x axis, so from (1,0,0) both the length left along the path
            // and the straight distance to the last corner are 7 − 1 = 6.
            Assert.Equal(6, copy.GetTargetDistance(new Vector3(1, 0, 0)));
        }
    }
}
