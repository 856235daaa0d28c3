/*
 * Plays one looping, non-spatial AudioSource per clip in myNoises, driven every frame by the
 * public isSounding and intensity arrays. A true flag starts its source if needed and sets the
 * source's volume from intensity; a false flag stops it. Start builds the sources and reallocates
 * both arrays at myNoises.Length, so any Inspector values become false and 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WhiteNoise : VariableExtension {

    public AudioClip[] myNoises;

    public AudioSource[] mySources;

    public bool[] isSounding;

    [Range(0f, 1f)] public float[] intensity;

    private void Start() {
        InitializeSources();
        isSounding = new bool[myNoises.Length];
        intensity = new float[myNoises.Length];

        StartCoroutine(AudioUpdate());
    }

    IEnumerator AudioUpdate() {
        while(_continue) {

            for(int i = 0; i < mySources.Length; i++) {
                if(isSounding[i]) {
                    if(!mySources[i].isPlaying) {
                        mySources[i].Play();
                    }
                    
                    mySources[i].volume = intensity[i];
                }
                else if(!isSounding[i] && mySources[i].isPlaying) {
                    mySources[i].Stop();
                }
            }

            yield return null;
        }
    }

    private void InitializeSources() {
        mySources = new AudioSource[myNoises.Length];
        for(int i = 0; i < myNoises.Length; i++) {
            // Each source sits at the same index as its clip, flag and intensity, which
            // AudioUpdate relies on.
            mySources[i] = gameObject.AddComponent<AudioSource>();
            mySources[i].playOnAwake = false;
            mySources[i].spatialBlend = 0;
            mySources[i].volume = 0;
            mySources[i].loop = true;
            mySources[i].clip = myNoises[i];
        }
    }


}
