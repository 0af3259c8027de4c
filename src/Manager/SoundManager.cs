/*
 * Loads every AudioClip under the Resources folder "Sounds" into a table keyed by name. Sound
 * effects play through one AudioSource, and music plays through two others that take turns:
 * PlayBGM leaves a track that is already playing alone, starts fade-outs on the sources that are
 * playing, and fades the new clip in on the first source that is not playing. The two hash sets
 * record running fades, so a second fade of the same kind on the same source returns at once.
 * MemorizeBGM and PlayMemorizedBGM store and later replay the source that was last chosen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Alvimex.Manager
{
    public class SoundManager : SingletonMonoBehaviour<SoundManager>
    {
        private AudioSource seSource;
        AudioSource[] bgmSources = new AudioSource[2];
        private int nowBGMIndex;
        private AudioSource memorizedBgm;
        private HashSet<AudioSource> fadingOutSources = new HashSet<AudioSource>();
        private HashSet<AudioSource> fadingInSources = new HashSet<AudioSource>();
        private Dictionary<string, AudioClip> audioClips = new Dictionary<string, AudioClip>();

        readonly float INTERVAL = 1f;

        void Awake()
        {
            AudioClip[] audios = Resources.LoadAll<AudioClip>("Sounds");
            // If two clips share a name, the one loaded later overwrites the earlier.
            foreach (var audio in audios) audioClips[audio.name] = audio;
            AudioSource[] sources = GetComponents<AudioSource>();
            // Needs at least three AudioSource components on this object; in component order, the
            // first two carry music and the third carries effects.
            bgmSources[0] = sources[0];
            bgmSources[1] = sources[1];
            seSource = sources[2];
        }

        public void PlaySE(string seName)
        {
            // Unlike PlayBGM, an unknown name throws KeyNotFoundException here.
            AudioClip audio = audioClips[seName];
            seSource.PlayOneShot(audio);
        }

        public void PlayBGM(string bgmName)
        {
            if (IsPlayingSameBGM(bgmName)) return; //if playing same bgm

            // StopBGM only starts fade-outs, and a fading source keeps isPlaying true until Stop
            // runs at the end of its fade, so GetBGMSource picks the other source. If both sources
            // are still playing from a recent swap, no source is free and the call returns.
            StopBGM();
            int s = GetBGMSource();
            if (s == -1) return; //in case of no free source

            nowBGMIndex = s;
            AudioSource source = bgmSources[s];

            if (!audioClips.ContainsKey(bgmName))
            {
                Debug.Log("No BGM");
                return; //in case of no bgm
            }

            AudioClip bgm = audioClips[bgmName];
            source.clip = bgm;
            StartCoroutine(FadeInBGM(source));
        }

        public void PlayMemorizedBGM()
        {
            // Reads the clip from the remembered source at call time, so it plays whatever clip
            // that source holds now.
            PlayBGM(memorizedBgm.clip.name);
        }

        public void MemorizeBGM()
        {
            // Remembers the source chosen by the last PlayBGM that found a free source;
            // nowBGMIndex starts at 0.
            memorizedBgm = bgmSources[nowBGMIndex];
        }

        public void StopBGM()
        {
            foreach (var source in bgmSources)
            {
                if (source.isPlaying) StartCoroutine(FadeOutBGM(source));
            }
        }

        private IEnumerator FadeInBGM(AudioSource source)
        {
            // Only one fade-in runs at a time on each source; the other source's fade-in goes on.
            if (fadingInSources.Contains(source)) yield break;
            fadingInSources.Add(source);

            float time = 0f;
            // Volume is set to 0 before Play, so the track starts silent.
            source.volume = 0;
            source.Play();

            while (time <= INTERVAL)
            {
                // With INTERVAL at 1 second, a frame at time 0.5 sets the volume to 0.5.
                source.volume = Mathf.Lerp(0f, 1f, time / INTERVAL);
                time += Time.deltaTime;
                yield return 0;
            }

            source.volume = 1f;
            fadingInSources.Remove(source);
        }

        private IEnumerator FadeOutBGM(AudioSource source)
        {
            // Only one fade-out runs at a time on each source; the other source's fade-out goes on.
            if (fadingOutSources.Contains(source)) yield break;
            fadingOutSources.Add(source);

            float time = 0f;
            // A fade-out always starts from full volume, even if this source was partway through a
            // fade-in.
            source.volume = 1;
            while (time <= INTERVAL)
            {
                source.volume = Mathf.Lerp(1f, 0f, time / INTERVAL);
                time += Time.deltaTime;
                yield return 0;
            }
            // Stop clears isPlaying, which frees this source for GetBGMSource.
            source.Stop();

            fadingOutSources.Remove(source);
        }

        //Return -1 in case all sources are playing
        private int GetBGMSource()
        {
            for (int i = 0; i < bgmSources.Length; i++)
            {
                // Returns the lowest index that is not playing.
                if (bgmSources[i].isPlaying == false) return i;
            }
            return -1;
        }

        private bool IsPlayingSameBGM(string bgm)
        {
            foreach (var source in bgmSources)
            {
                // A source that fades out is stopping, so its track is asked for anew.
                if (source.isPlaying == true && !fadingOutSources.Contains(source) && source.clip.name == bgm) return true;
            }
            return false;
        }
    }
}
