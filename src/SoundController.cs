/*
 * Holds all audio for one character. Start adds one AudioSource per sound effect, indexed by the
 * effect's enum value and given the clip from SoundEffects, plus one source for music. The Play
 * and Stop overloads find those sources by casting the enum to an int, and the helper methods wrap
 * them with fixed volumes. Each frame, Update turns battle music on or off from the
 * CombatController on the same GameObject, so that component must be present.
 */
using System;
using AdvancedInspector;
using UnityEngine;

[Serializable]
[AdvancedInspector(InspectDefaultItems = true)]
public class SoundController : MonoBehaviour
{
    /// <summary>
    /// Concrete subclasses give each dictionary field a closed, nongeneric type and add nothing
    /// else.
    /// </summary>
    [Serializable]
    public class SoundEffectsDictionary : UDictionary<PlayerSoundEffects, AudioClip>
    {
    }

    [Serializable]
    public class MusicDictionary : UDictionary<MusicType, AudioClip>
    {
    }


    /// <summary>
    /// One source per effect, sized to the 31 entries in SoundEffects, so slot i plays the clip
    /// stored under (PlayerSoundEffects)i.
    /// </summary>
    AudioSource[] PlayerSoundEffectsSources = new AudioSource[31];
    AudioSource PlayerMusic = new AudioSource();

    /// <summary>
    /// Every effect key is pre-added with a null clip, so the lookup in Start finds each key, and a
    /// null value leaves that source silent.
    /// </summary>
    public SoundEffectsDictionary SoundEffects = new SoundEffectsDictionary() {
        { PlayerSoundEffects.AttackShort1, null },
        { PlayerSoundEffects.AttackShort2, null },
        { PlayerSoundEffects.AttackShort3, null },
        { PlayerSoundEffects.CastMagic, null },
        { PlayerSoundEffects.ConsumeItem, null },
        { PlayerSoundEffects.Death, null },
        { PlayerSoundEffects.EquipHeavy, null },
        { PlayerSoundEffects.EquipLight, null },
        { PlayerSoundEffects.EquipMedium, null },
        { PlayerSoundEffects.FleshImpact1, null },
        { PlayerSoundEffects.FleshImpact2, null },
        { PlayerSoundEffects.FleshImpact3, null },
        { PlayerSoundEffects.FleshImpact4, null },
        { PlayerSoundEffects.HardImpact1, null },
        { PlayerSoundEffects.HardImpact2, null },
        { PlayerSoundEffects.HardImpact3, null },
        { PlayerSoundEffects.HardImpact4, null },
        { PlayerSoundEffects.Hurt1, null },
        { PlayerSoundEffects.Hurt2, null },
        { PlayerSoundEffects.Hurt3, null },
        { PlayerSoundEffects.Jump, null },
        { PlayerSoundEffects.LevelUp, null },
        { PlayerSoundEffects.OpenChest, null },
        { PlayerSoundEffects.PavementWalk, null },
        { PlayerSoundEffects.PickupCoins, null },
        { PlayerSoundEffects.Roll, null },
        { PlayerSoundEffects.SandWalk, null },
        { PlayerSoundEffects.WoodWalk, null },
        { PlayerSoundEffects.Woosh1, null },
        { PlayerSoundEffects.Woosh2, null },
        { PlayerSoundEffects.Woosh3, null },
    };

    public MusicDictionary Music = new MusicDictionary()
    {
        { MusicType.Battle, null },
    };

    // Use this for initialization
    void Start()
    {
        // Play and Stop index into this array, so they depend on Start having filled it.
        for (int i = 0; i < PlayerSoundEffectsSources.Length; i++)
        {
            PlayerSoundEffectsSources[i] = this.gameObject.AddComponent<AudioSource>();
            // Casting i to the enum ties slot i to the key whose value is i, and Play uses the
            // reverse cast to reach the same slot.
            PlayerSoundEffectsSources[i].clip = SoundEffects[(PlayerSoundEffects)i];
        }
        PlayerMusic = this.gameObject.AddComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        // The start and stop tests are exact opposites: in range and under 30, versus out of range
        // or 30 and over. The music is therefore not switched back and forth while one state
        // holds.
        if (!IsPlayingBattleMusic())
        {
            if (this.GetComponent<CombatController>().AreEnemiesInAttackRange() && this.GetComponent<CombatController>().TimeElapsedSinceLastBattleAction < 30f)
            {
                Play(MusicType.Battle);
            }
        }
        else
        {
            if (!this.GetComponent<CombatController>().AreEnemiesInAttackRange() || this.GetComponent<CombatController>().TimeElapsedSinceLastBattleAction >= 30f)
            {
                Stop(MusicType.Battle);
            }
        }
    }

    public void Play(PlayerSoundEffects sfxChoice)
    {
        this.PlayerSoundEffectsSources[(int)sfxChoice].Play();
    }
    /// <summary>
    /// Volume, bypassEffects and loop stay set on the shared source, so a shorter overload reuses
    /// them. For example, Play(Roll) after PlayRollSound still plays at 0.2.
    /// </summary>
    public void Play(PlayerSoundEffects sfxChoice, float volume)
    {
        this.PlayerSoundEffectsSources[(int)sfxChoice].volume = volume;
        this.PlayerSoundEffectsSources[(int)sfxChoice].Play();
    }
    public void Play(PlayerSoundEffects sfxChoice, float volume, bool bypassEffects)
    {
        this.PlayerSoundEffectsSources[(int)sfxChoice].bypassEffects = bypassEffects;
        this.PlayerSoundEffectsSources[(int)sfxChoice].volume = volume;
        this.PlayerSoundEffectsSources[(int)sfxChoice].Play();
    }
    public void Play(PlayerSoundEffects sfxChoice, float volume, bool bypassEffects, bool loop)
    {
        this.PlayerSoundEffectsSources[(int)sfxChoice].loop = loop;
        this.PlayerSoundEffectsSources[(int)sfxChoice].bypassEffects = bypassEffects;
        this.PlayerSoundEffectsSources[(int)sfxChoice].volume = volume;
        this.PlayerSoundEffectsSources[(int)sfxChoice].Play();
    }
    public void Stop(PlayerSoundEffects sfxChoice)
    {
        this.PlayerSoundEffectsSources[(int)sfxChoice].Stop();
    }

    /// <summary>
    /// Each music overload swaps the clip on the single music source, so starting one track
    /// replaces whatever was playing.
    /// </summary>
    public void Play(MusicType musicChoice)
    {
        this.PlayerMusic.clip = Music[musicChoice];
        this.PlayerMusic.Play();
    }
    public void Play(MusicType musicChoice, float volume)
    {
        this.PlayerMusic.clip = Music[musicChoice];
        this.PlayerMusic.volume = volume;
        this.PlayerMusic.Play();
    }
    public void Play(MusicType musicChoice, float volume, bool bypassEffects)
    {
        this.PlayerMusic.clip = Music[musicChoice];
        this.PlayerMusic.bypassEffects = bypassEffects;
        this.PlayerMusic.volume = volume;
        this.PlayerMusic.Play();
    }
    public void Play(MusicType musicChoice, float volume, bool bypassEffects, bool loop)
    {
        this.PlayerMusic.clip = Music[musicChoice];
        this.PlayerMusic.loop = loop;
        this.PlayerMusic.bypassEffects = bypassEffects;
        this.PlayerMusic.volume = volume;
        this.PlayerMusic.Play();
    }
    /// <summary>
    /// Stops the single music source whatever clip it holds; musicChoice is not read.
    /// </summary>
    public void Stop(MusicType musicChoice)
    {
        this.PlayerMusic.Stop();
    }
    public bool IsPlayingMusic()
    {
        return this.PlayerMusic.isPlaying;
    }


    public void PlayRollSound()
    {
        Play(PlayerSoundEffects.Roll, 0.2f, true);
    }
    public void PlayWooshSound()
    {
        // Random.Range with ints excludes the upper bound, so the offset is 0, 1 or 2. The result
        // is Woosh1 or one of the two enum values after it.
        Play(PlayerSoundEffects.Woosh1 + UnityEngine.Random.Range(0, 3),0.4f,true);
    }
    /// <summary>
    /// Values 1 and 2 pick AttackShort1 and AttackShort2, and any other value, 0 or 3 included,
    /// picks AttackShort3.
    /// </summary>
    public void PlayAttackSound(int lastAttackAnimation)
    {
        if(lastAttackAnimation == 1)
        {
            Play(PlayerSoundEffects.AttackShort1, 0.4f);
        }
        else if(lastAttackAnimation == 2)
        {
            Play(PlayerSoundEffects.AttackShort2, 0.4f);
        }
        else
        {
            Play(PlayerSoundEffects.AttackShort3, 0.4f);
        }
    }
    public void PlayLevelUpSound()
    {
        Play(PlayerSoundEffects.LevelUp, 0.4f);
    }
    public void PlayDeathSound()
    {
        Play(PlayerSoundEffects.Death, 0.4f);
    }
    public bool IsPlayingBattleMusic()
    {
        // True only while the music source is playing and its clip is the one stored under Battle.
        if (this.PlayerMusic.isPlaying && this.PlayerMusic.clip == Music[MusicType.Battle])
            return true;
        return false;
    }
    public bool IsSoundEffectPlaying(PlayerSoundEffects sfx)
    {
        if (PlayerSoundEffectsSources[(int)sfx].isPlaying)
            return true;
        return false;
    }
}
