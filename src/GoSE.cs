/*
 * Attaches sound-effect playback to the start of a tween. Each Play returns a closure that
 * captures the sound and its delay, and calls SoundManager.Instance when it runs. Each Go installs
 * that closure as the begin handler and returns the same tween, so calls can be chained.
 */
using UnityEngine;
using System;

public class GoSE{
    public static AbstractGoTween Go(AbstractGoTween g, SoundManager.SE_LIST se, float delay = 0){
        g.setOnBeginHandler(Play(se, delay) );
        return g;   
    }

    public static Action<AbstractGoTween> Play(SoundManager.SE_LIST se, float delay = 0){
        return delegate(AbstractGoTween g){
            SoundManager.Instance.PlaySE(se, delay);
        };
    }


    public static AbstractGoTween Go(AbstractGoTween g, SoundManager.SE_LIST se, SoundManager.SE_LIST se2, float delay1 = 0, float delay2 = 0){
        g.setOnBeginHandler(Play(se, se2, delay1, delay2));
        return g;   
    }

    /// <summary>
    /// Plays the first sound through PlaySE and the second through PlaySE2, each with its own
    /// delay.
    /// </summary>
    public static Action<AbstractGoTween> Play(SoundManager.SE_LIST se, SoundManager.SE_LIST se2, float delay1 = 0, float delay2 = 0){
        return delegate(AbstractGoTween g){
            SoundManager.Instance.PlaySE(se, delay1);
            SoundManager.Instance.PlaySE2(se2, delay2);
        };
    }


}
