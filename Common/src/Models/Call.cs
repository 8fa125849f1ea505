/*
 * Holds the state of one call as plain settable properties, with no behavior. Properties typed
 * object accept any value. Property names are matched by name wherever this type is filled in or
 * read, so renaming one, including the misspelled showedAudioWarnning, changes that mapping.
 */
namespace Common.Models{
    public class Call{
        public bool startPlantronics { get; set; }
        public bool callAccepted { get; set; }
        public object pausedDialing { get; set; }
        public bool showedAudioWarnning { get; set; }
        public bool videoPermitted { get; set; }
        /// <summary>
        /// Null unless set. It holds the resolution, frame rate and bandwidth settings for the
        /// call's video.
        /// </summary>
        public VideoConfig videoConfig { get; set; }
        public object owner { get; set; }
        public object incomingStream { get; set; }
        public object outgoingStream { get; set; }
        public object mediaConnection { get; set; }
        public bool outgoing { get; set; }
        public int callState { get; set; }
        public bool isPausing { get; set; }
        public int videoWidth { get; set; }
        public bool encrypted { get; set; }
        public bool isHD { get; set; }
        public int videoHeight { get; set; }
        public string caller { get; set; }
        public string callerIdName { get; set; }
        public string callee { get; set; }
        public string callerIdNumber { get; set; }
        public bool callMerged { get; set; }
        public int callFlags { get; set; }
        public bool isClickToDial { get; set; }
        public bool voClient { get; set; }
        public string callId { get; set; }
        public bool videoPending { get; set; }
        public bool restartingVideo { get; set; }
        public object conferenceId { get; set; }
        public string remotePartyName { get; set; }
        public int failureCode { get; set; }
        public bool callRecorded { get; set; }
        public object qualityIndicator { get; set; }
        public string remoteParty { get; set; }
        public int qualityLevel { get; set; }
        public long pauseStartTime { get; set; }
        public object mediaCallId { get; set; }
        public object publishName { get; set; }
        public object playName { get; set; }
        public string dtmfString { get; set; }
        public long callStartTime { get; set; }
        public bool withVideo { get; set; }
    }
}
