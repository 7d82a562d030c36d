/*
 * Plays the attached Animation at random moments, starting five seconds after Start. Until then,
 * or after stop, Update does nothing. Once started, each frame has a small chance to play the
 * clip, and play skips the call while a clip is already running.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 这个脚本添加到开始界面的开始按钮上，一段时间后开始界面的开始按钮会定时的闪动
/// </summary>
public class PlayBtnAnimation : MonoBehaviour
{
    private Animation target;//这个是我给开始按钮加上Animation组件动画

    public int rate = 2;//这个是开始按钮由静止状态变为闪烁的值，这个值越大越闪烁

    /// <summary>
    /// Starts true so nothing plays during the initial wait.
    /// </summary>
    private bool mStop = true;
    // Use this for initialization
    void Start()
    {
        if (target == null)
        {
            target = this.GetComponent<Animation>();
        }
        StartCoroutine(waitToAnim());
    }

    System.Collections.IEnumerator waitToAnim()
    {
        yield return new WaitForSeconds(5);
        start();
    }

    public bool isPlaying()
    {
        return target.isPlaying;
    }

    public void stop()
    {
        if (isPlaying())
        {
            target.Stop();

        }
        mStop = true;
    }

    public void start()
    {
        mStop = false;
    }

    public void play()
    {
        if (!isPlaying())
        {
            target.Play();
            target.Sample(); // must
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (mStop)
        {
            return;
        }

        // Range(1, 1000) returns 1 to 999, so with rate 2 only a roll of 1 plays, which is about
        // one frame in 999.
        int ret = Random.Range(1, 1000);
        if (ret < rate)
        {
            play();
        }
    }
}
