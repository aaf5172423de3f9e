using GameHost;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SmokeTests
    {
        [Fact]
        public void EntersTheWorldBehindTheGate()
        {
            var player = World.EnterWorld("smoke");
            Assert.Equal("Player", player.tag);
        }
    }
}
