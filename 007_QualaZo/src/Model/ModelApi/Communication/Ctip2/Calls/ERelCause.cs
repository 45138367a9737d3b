/*
 * Release causes numbered consecutively from normal 0 to Error 46, with no gaps.
 */
namespace QualaZo.Model.ModelApi.Communication.Ctip2.Calls
{
    public enum ERelCause
    {
        /// <summary>
        /// These numbers differ from RELReason's gapped scheme, so an integer cast between the two
        /// enums mismatches like-named values: DND is 39 here and 40 there.
        /// </summary>
        normal = 0,
        phone_block,
        time_talk,
        price,
        authorization,
        facility_OK,
        facility_rejected,
        TpXD,
        error_network,
        timeout_digit,
        timeout_alerting,
        timeout_dismiss,
        LCR,
        error_ExMSNDDI,
        wrong_number,
        reject_call,
        busy_called,
        damaged_called,
        no_channel,
        cause_off,
        wrong_PickUp,
        overflow_loom,
        access_class_err,
        no_major_number,
        CLIR_prohibit,
        cause_urgent_conn_restrict,
        private_conn_restrict,
        urgent_ring_restrict,
        no_CLIP,
        service_active,
        service_deactive,
        service_error,
        no_resources,
        no_answer,
        MCID,
        ISDN,
        call_awarded,
        call_intercepted,
        call_transfered,
        DND,
        account,
        limit_price,
        AlarmClockAccepted,
        facility_Queue,
        NewMesage,
        wrong_codec,
        /// <summary>
        /// Error is the highest value, 46; members added after it leave earlier numbers unchanged.
        /// </summary>
        Error
    }
}
