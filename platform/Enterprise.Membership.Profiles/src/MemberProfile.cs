using System;

namespace Enterprise.Membership.Profiles
{
    /// <summary>
    /// A member's profile as the ASP.NET profile table keeps it (XML in PropertyValuesString);
    /// its callers only deserialize and return it.
    /// </summary>
    [Serializable]
    public class MemberProfile
    {
    }
}
