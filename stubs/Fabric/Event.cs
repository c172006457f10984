// Plain stand-in for Fabric (the audio engine): an event to post, with its action and parameters.
// They are plain holders of what is set on them.
using System;
using UnityEngine;

namespace Fabric
{
    public enum EventAction
    {
        PlaySound,
        StopSound,
        PauseSound,
        ResumeSound,
        SetParameter,
        SetSwitch,
        LoadMultiBank,
        UnloadMultiBank,
        StartDSPParameter,
        StartTrigger,
        SwitchPreset,
        TransitionToSnapshot,
        SetBool,
        SetFloat,
        SetInteger,
        SetString,
        None,
    }

    public enum DSPType
    {
    }

    public class Event
    {
        public string _eventName = "";
        public int _eventID;
        public EventAction EventAction;
        public object _parameter;
        public float _delay;
        public GameObject parentGameObject;
        public InitialiseParameters _initialiseParameters;
    }

    public class InitialiseParameter<T>
    {
        public T Value { get; set; }
    }

    public class InitialiseParameters
    {
        public InitialiseParameter<float> _dopplerLevel = new InitialiseParameter<float>();
        public InitialiseParameter<float> _fadeInCurve = new InitialiseParameter<float>();
        public InitialiseParameter<float> _fadeInTime = new InitialiseParameter<float>();
        public InitialiseParameter<float> _fadeOutCurve = new InitialiseParameter<float>();
        public InitialiseParameter<float> _fadeOutTime = new InitialiseParameter<float>();
        public InitialiseParameter<float> _maxDistance = new InitialiseParameter<float>();
        public InitialiseParameter<float> _minDistance = new InitialiseParameter<float>();
        public InitialiseParameter<float> _pan2D = new InitialiseParameter<float>();
        public InitialiseParameter<float> _panLevel = new InitialiseParameter<float>();
        public InitialiseParameter<float> _pitch = new InitialiseParameter<float>();
        public InitialiseParameter<float> _pitchRandomization = new InitialiseParameter<float>();
        public InitialiseParameter<float> _spreadLevel = new InitialiseParameter<float>();
        public InitialiseParameter<float> _volume = new InitialiseParameter<float>();
        public InitialiseParameter<float> _volumeRandomization = new InitialiseParameter<float>();
        public bool _isMutliplier;
    }

    public class ParameterData
    {
        public int _parameter;
        public float _value;
    }

    public class DSPParameterData
    {
        public DSPType _dspType;
        public string _parameter;
        public float _value;
        public float _time;
        public float _curve;
    }

    [Serializable]
    public class SwitchPresetData
    {
    }

    [Serializable]
    public class TransitionToSnapshotData
    {
    }
}
