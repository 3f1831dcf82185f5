/*
 * A generic damped spring. Each Update compares the current value with desValue plus any queued
 * impulses and returns the change to apply this frame. Subclasses supply Add, Sub and Mul for the
 * concrete type. Velocity carries over between calls, while impulses only count for the next
 * Update.
 */
using System;
using UnityEngine;

[System.Serializable]
public struct SpringParams {
    public float force;
    [Range(0, 1)]
    public float dampingRatio;

    public SpringParams(float force, float dampingRatio) {
        this.force = force;
        this.dampingRatio = dampingRatio;
    }
}

[System.Serializable]
public abstract class Spring<T> {
    [NonSerialized]
    public T desValue;
    /// <summary>
    /// force is the stiffness k; damping is the velocity drag b, set directly or derived from
    /// dampingRatio.
    /// </summary>
    public float force = 100;
    [Range(0, 1000)]
    public float damping = 25;
    public T currentVel { 
        get { return _currentVel; }
        // Assigning velocity flags the next Update to skip integration and return the acceleration
        // term instead of a displacement; the flag then clears.
        set { _currentVel = value; externalVelUsed = true; }
    }   
    public float dampingRatio {
        get { return _dampingRatio; }
        set { 
            if(_dampingRatio != value) {
                _dampingRatio = value;
                SetDampingRatio();
            }
        }
    }
    public bool enabled = true;
    protected T _currentVel;
    protected T impulseSum;
    private bool externalVelUsed;
    private float _dampingRatio;

    protected void SetDampingRatio() {
        // Critical damping is reached at ratio 1: with force 100, damping is 2*10*1 = 20. Negative
        // ratios clamp to 0. SetParams assigns force first and then recomputes damping, also when
        // the ratio is unchanged.
        damping = 2 * Mathf.Sqrt(force) * Mathf.Max(0, _dampingRatio);
    }
    protected abstract T Add(T a, T b);
    protected abstract T Sub(T a, T b);
    protected abstract T Mul(T a, float b);

    private bool isInit;
    private T zero, delta, acceleration;
    protected virtual T GetDesiredValue() {
        return Add(desValue, impulseSum);
    }
    protected virtual T GetDelta(T desValue, T curValue) {
        return Sub(desValue, curValue);
    }
    public void SetParams(SpringParams p) {
        force = p.force;
        dampingRatio = p.dampingRatio;
        SetDampingRatio();
    }
    public T Update(T curValue) {
        if(!isInit) {
            zero = default(T);
            isInit = true;
        }
        // While disabled, the spring returns zero and leaves velocity and queued impulses
        // untouched.
        if (!enabled) return zero;
        
        delta = GetDelta(GetDesiredValue(), curValue);

        // dest = x + vt
        // v<new> = v + at
        // a = F/m
        // F = Fspring + Fdamper = k(dest - x) - b*v

        acceleration = Mul(Sub(Mul(delta, force), Mul(_currentVel, damping)), Time.deltaTime);
        if (!externalVelUsed)
            _currentVel = Add(_currentVel, acceleration);

        // Normally the result is velocity times deltaTime, the displacement the caller adds to its
        // value.
        T res = externalVelUsed ? acceleration : Mul(_currentVel, Time.deltaTime);
        // Impulses are cleared here, so each AddImpulse shifts the target for one Update only.
        impulseSum = zero;
        externalVelUsed = false;
        return res;
    }
    public void AddImpulse(T imp) {
        impulseSum = Add(impulseSum, imp);
    }
}
