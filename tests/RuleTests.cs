/*
 * Checks single rules of the game: damage and hp limits, Regene timing, the sound manager's
 * cross-fade between two sources, stage ranges, and the exceptions for unknown names. Most tests
 * drive a fresh scene through Play and the host's frames; the stage test builds its asset
 * directly.
 */
using System;
using System.Collections.Generic;
using Alvimex.Manager;
using Alvimex.Rogue;
using Alvimex.ScriptableObjects;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class RuleTests : GameTest
    {
        [Fact]
        public void DamageIsAtLeastOneAndHpStaysWithinItsBounds()
        {
            var player = Play.Rogue().player;
            // A hit of 0 still does 1 damage. Max hp is 50, and hp set above or below range is
            // clamped to 50 or 0.
            Assert.Equal(1, player.Damage(0));
            Assert.Equal(49, player.hp);
            player.hp += 999;
            Assert.Equal(50, player.hp);
            player.hp = -5;
            Assert.Equal(0, player.hp);
            Assert.True(player.IsDead());
        }

        [Fact]
        public void ASecondRegeneExtendsTheRunningTimer()
        {
            var player = Play.Rogue().player;
            // The first use is at 0 s and the second at 3 s, with 7 s left; 7 + 10 ends Regene at
            // 20 s, so it is on at 19.9 s and off at 20.1 s.
            player.UseRegene(10);
            Host.Run(3f);
            player.UseRegene(10);
            Host.Run(16.9f);
            Assert.True(player.recovery.isRegene);
            Host.Run(0.2f);
            Assert.False(player.recovery.isRegene);
        }

        [Fact]
        public void SoundManagerCrossFadesAndKeepsTheSameTrack()
        {
            Play.Title();
            // Another second passes and output is cleared, so the Title track is already playing.
            Host.Run(1f);
            Play.Said();
            var sound = SoundManager.Inst;
            var sources = sound.GetComponents<AudioSource>();
            // Asking for the track that is already playing prints nothing and restarts nothing.
            sound.PlayBGM("Title");
            Assert.Equal("", Play.Said());
            sound.PlayBGM("Stage1");
            // The fade takes about one second. Halfway through, both sources are near 0.5;
            // afterwards the old one is stopped and the new one is at full volume.
            Host.Run(0.5f);
            Assert.InRange(sources[0].volume, 0.4f, 0.6f);
            Assert.InRange(sources[1].volume, 0.4f, 0.6f);
            Host.Run(0.6f);
            Assert.False(sources[0].isPlaying);
            Assert.Equal(1f, sources[1].volume);
            // MemorizeBGM keeps Stage1, and PlayMemorizedBGM brings it back after Stage2.
            sound.MemorizeBGM();
            sound.PlayBGM("Stage2");
            Host.Run(1.1f);
            sound.PlayMemorizedBGM();
            sound.PlaySE("Button");
            Assert.Equal("BGM Stage1\nBGM Stage2\nBGM Stage1\nSE Button\n", Play.Said().Replace("\r", ""));
            // Stopped while one track still fades out: the other one fades out too.
            Host.Run(0.5f);
            sound.StopBGM();
            Host.Run(1.1f);
            Assert.False(sources[0].isPlaying || sources[1].isPlaying);
            // Switched while the first track from silence still fades in: the next one fades in too.
            sound.PlayBGM("Title");
            Host.Run(0.5f);
            sound.PlayBGM("Stage2");
            Host.Run(1.1f);
            Assert.Equal("BGM Title\nBGM Stage2\n", Play.Said().Replace("\r", ""));
            Assert.Equal(1f, sources[1].volume);
            // Asked for again while it fades out after a stop: it plays on.
            sound.StopBGM();
            Host.Run(0.5f);
            sound.PlayBGM("Stage2");
            Host.Run(1.1f);
            Assert.Equal("BGM Stage2\n", Play.Said().Replace("\r", ""));
            Assert.True(sources[0].isPlaying);
        }

        [Fact]
        public void StageRangesIncludeBothEnds()
        {
            var stages = new StageListAsset();
            // Start and End are both inclusive: 5 and 10 give Slime, and 11 gives Goblin.
            stages.stageData.Add(new StageData { Id = "Slime", Start = 5, End = 10 });
            stages.stageData.Add(new StageData { Id = "Goblin", Start = 11, End = 20 });
            Assert.Equal("Slime", stages.GetRandomId(5));
            Assert.Equal("Slime", stages.GetRandomId(10));
            Assert.Equal("Goblin", stages.GetRandomId(11));
        }

        [Fact]
        public void UnknownNamesThrow()
        {
            Play.Rogue();
            // The two lookups throw different exception types, so a caller catching one does not
            // catch the other.
            Assert.Throws<InvalidOperationException>(() => EnemyManager.Inst.GetById("Nobody"));
            Assert.Throws<KeyNotFoundException>(() => ItemManager.Inst.GetIcon("Nothing"));
        }
    }
}
