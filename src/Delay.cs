/*
 * A SpecialEffect that reports finished once a wait chosen in Apply has elapsed; Update compares
 * elapsed time and disables the component when done.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

public class Delay : SpecialEffect
{
    #region unity members

    void Update()
    {
        if (!_finished)
        {
            if (Time.time - _startTime >= _delay)
            {
                _finished = true;
                enabled = false;
            }
        }
    }
    #endregion

    #region privates

    float _startTime;

    bool _finished;

    float _delay;

    #endregion

    #region publics

    public bool random = true;

    public float minDelay = 2.0f;

    public float maxDelay = 5.0f;

    #endregion

    #region interface

    public override void Apply()
    {
        base.Apply();

        _startTime = Time.time;
        _finished = false;

        if(!random)
        {
            // Without randomness the wait is always maxDelay.
            _delay = maxDelay;
        }
        else
        {
            System.Random rand = new System.Random();
            // Uniform between the bounds: minDelay 2, maxDelay 5 and a draw of 0.4 give 2 + 3 ×
            // 0.4 = 3.2 seconds.
            _delay = minDelay + (maxDelay - minDelay) * (float)rand.NextDouble();
        }
    }

    public override bool HasFinished()
    {
        return _finished;
    }

    #endregion
}
