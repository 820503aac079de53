/*
 * Serializable helpers for random picks and delays. FloatRange and IntRange draw a random value
 * between min and max. Timer stores a deadline in seconds or frames when Set or SetFrame is
 * called, and Over, FrameOver and the countdown properties compare against that deadline; its
 * nested pool types pick a random array element.
 */
using UnityEngine;

[System.Serializable]
public struct FloatRange
{
    [SerializeField] private float min;
    [SerializeField] private float max;

    public FloatRange(float min, float max)
    {       
        this.min = min; 
        this.max = max;
    }

    public float Min { get { return min; } set { min = value; } }
    public float Max { get { return max; } set { max = value; } }

    public void Set(float min, float max)
    {
        this.min = min;
        this.max = max; 
    }

    public float Get()
    {
        // The float overload of Random.Range can return either bound.
        return Random.Range(min , max);
    }

}

[System.Serializable]
public struct IntRange
{
    [SerializeField] private int min;
    [SerializeField] private int max;

    public IntRange(int min, int max)
    {
        this.min = min;
        this.max = max;
    }

    public int Min { get { return min; } set { min = value; } }
    public int Max { get { return max; } set { max = value; } }

    public void Set(int min, int max)
    {
        this.min = min;
        this.max = max;
    }

    public float Get()
    {
        // The int overload excludes max, so (1, 4) returns 1, 2 or 3, which is then widened to
        // float.
        return Random.Range(min, max);
    }

    public int GetInt()
    {
        return Random.Range(min, max);
    }

}



[System.Serializable]
public class Timer
{
    float _time;
    public float time;

    int _frame;
    public int frame;

    public Timer()
    {
        time = 0;
        frame = 0;
    }

    public Timer(float timeDelayed , int frameDelayed = 0)
    {
        time = timeDelayed;
        frame = frameDelayed;
    }

    /// <summary>
    /// Until Set runs, _time is zero, so Over is true from the start.
    /// </summary>
    public bool Over { get { if (Time.time >= _time) return true; return false ; } }
    public bool FrameOver { get { if (Time.frameCount >= _frame) return true; return false ; } }

    public float RealTime { get { return _time - Time.time ; } }
    /// <summary>
    /// Truncates the configured duration, not the remaining time: 2.7 gives 2.
    /// </summary>
    public int secs { get { return (int)time;  } }
    public int frames { get { return _frame - Time.frameCount ; } }

    public void Set()
    {
        _time = Time.time + time;
    }

    public void Set(float time)
    {
        this.time = time;
        Set();
    }

    public void SetFrame()
    {
        _frame = Time.frameCount + frame;
    }

    public void SetFrame(int frame)
    {
        this.frame = frame;
        SetFrame();
    }

 

    [System.Serializable]    
    public struct IntRange
    {
        public int[] pool;
        /// <summary>
        /// Every element is equally likely because the upper bound pool.Length is excluded; an
        /// empty pool throws.
        /// </summary>
        public int Get() { return pool[Random.Range(0, pool.Length)]; }
    }

    [System.Serializable]
    public struct FloatRange
    {
        public float[] pool;
        public float Get() { return pool[Random.Range(0, pool.Length)]; }
    }
}
