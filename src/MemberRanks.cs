/*
 * Five member ranks; Admin is zero and so is the default value.
 */
using UnityEngine;

public enum MemberRanks
{
    Admin,
    Leader,
    Recruiter,
    Member,
    NonMember
}
