using System;
using GameHost;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Game.Tests
{
    public class MovementTests : IDisposable
    {
        readonly ITestOutputHelper log;
        public MovementTests(ITestOutputHelper log) { this.log = log; }
        public void Dispose() { if (GOD.netController != null) GOD.netController.Disconnect(); }

        [Fact]
        public void Probe()
        {
            var p = World.EnterWorld("probe");
            World.Run("wait 1");
            var cam = GameObject.FindWithTag("MainCamera");
            log.WriteLine("start " + p.transform.position + " cam " + cam.transform.position + " " + cam.name+ " locked " + ManualMouseOrbit.isLocked);
            World.Run("hold W", "wait 1", "release W", "key F8");
            var a = p.GetComponentInChildren<Animator>();
            log.WriteLine("after " + p.transform.position + " ms " + a.GetFloat("MoveSpeed") + " cam " + cam.transform.position);
            World.Run("key Space");
            log.WriteLine("jump " + a.GetCurrentAnimatorStateInfo(0).IsName("Jump") + " " + p.transform.position);
            World.Run("wait 0.2");
            log.WriteLine("jump " + a.GetCurrentAnimatorStateInfo(0).IsName("Jump") + " " + p.transform.position);
            World.Run("wait 1");
            log.WriteLine("landed " + p.transform.position);
            log.WriteLine(GOD.guiHolder.chatLabel.text);
            foreach (var e in EngineLoop.Exceptions) log.WriteLine(e.ToString());
        }
    }
}
