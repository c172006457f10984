// Plain stand-in for CodeStage Advanced FPS Counter: the counter component. It draws nothing; its
// operation mode is kept, and its memory counter reads the managed heap size (GC.GetTotalMemory)
// when asked to update. AFPSCounter.Instance is the one in the scene, if any.
using System;
using UnityEngine;

namespace CodeStage.AdvancedFPSCounter
{
    public enum OperationMode { Disabled, Background, Normal }

    public class AFPSCounter : MonoBehaviour
    {
        static AFPSCounter s_instance;

        public static AFPSCounter Instance
        {
            get
            {
                if (s_instance == null) s_instance = FindObjectOfType<AFPSCounter>();
                return s_instance;
            }
        }

        public OperationMode OperationMode { get; set; } = OperationMode.Normal;

        public CountersData.MemoryCounterData memoryCounter = new CountersData.MemoryCounterData();
    }
}

namespace CodeStage.AdvancedFPSCounter.CountersData
{
    [Serializable]
    public class MemoryCounterData
    {
        // Bytes allocated at the last update.
        public long LastAllocatedValue { get; private set; }

        public void UpdateValue(bool force = false)
        {
            LastAllocatedValue = GC.GetTotalMemory(false);
        }
    }
}
