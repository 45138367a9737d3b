namespace QualaZo.Model.ModelApi.Communication
{
    /// <summary>
    /// Values run 0 to 31 with no gaps; zero is the unknown default, so a code that was never set
    /// reads as unknown, not as success.
    /// </summary>
    public enum NACode
    {
        NA_UNKNOWN = 0,
        NO_ERROR = 1,
        ERROR = 2,
        NotLoggedIn = 3,
        LoginFailed = 4,
        LoginBlocked = 5,
        Cti2Forbidden = 6,
        ObjectIdIncorrect = 7,
        ObjectCRIncorrect = 8,
        ObjectAlreadyRegistered = 9,
        ObjectNotRegistered = 10,
        MaxObjectQuantity = 11,
        AlreadyLoggedIn = 12,
        NoPasskey = 13,
        NoPermission = 14,
        BlockedPhone = 15,
        InvalidPasskey = 16,
        InvalidNumber = 17,
        LackOfEquipment = 18,
        NoParameter = 19,
        Rejected = 20,
        ObjectNotSub = 21,
        NoProperDev = 22,
        LineBusy = 23,
        InvalidCallID = 24,
        InvalidHoldID = 25,
        NoSystemPh = 26,
        NoResources = 27,
        ExceededLicense = 28,
        ObjectBusy = 29,
        InvalidParam = 30,
        IN_PROGRESS = 31
    }
}
