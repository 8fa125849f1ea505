/*
 * Action identifiers attached to tracked events; FeedbackMetadata, for example, passes
 * EventAction.Feedback to Logger.LogErrorWithGATracking when sending feedback fails. Values count
 * up from 0 in declaration order, so inserting a member shifts every later number.
 */
namespace Common.Enums
{
    public enum EventAction
    {
        ScheduleMeetingInitiated = 0,
        ScheduleMeetingCancelingInitiated,
        ScheduleMeetingSuccessfullyDiscarded,
        ScheduleMeetingSuccessfullyCompleted,
        ScheduleAppointmentFromExistingVO,
        ExistingMeetingUpdateInitiated,
        ExistingMeetingSuccessfullyUpdated,
        ExistingMeetingSuccessfullyCanceled,
        ResetParticipantCode,
        MeetNowInitiated,
        MeetNowSuccessfullyCompleted,
        Authenticate,
        CallStartedFromContact,
        CallStartedFromLync,
        CallStartedFromEmailRecipient,
        CallStartedFromEmailBody,
        NotifiedClick2Pop,
        Install,
        Uninstall,
        GenericError,
        Feedback,
        LyncFail
    }
}
