// Stand-in for the VSGIF gameplay recorder (AppAdvisory.VSGIF): keeps whether it records; no frame is captured.
namespace AppAdvisory.VSGIF
{
    public static class Record
    {
        // Read by tests: whether recording is on, and how many times the buffer was cleared.
        public static bool IsRecording { get; private set; }
        public static int Resets { get; private set; }

        static Record() { UnityEngine.Host.OnReset(() => { IsRecording = false; Resets = 0; }); }

        public static void DOReset() { Resets++; }
        public static void DORec() { IsRecording = true; }
        public static void DOStop() { IsRecording = false; }
    }
}
