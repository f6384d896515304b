/*
 * Role names used for visibility. Each EnumMember value equals its member name, so the wire
 * strings match the names exactly, including case.
 */
using System;
using System.Runtime.Serialization;

namespace Member.Base.Api.Models.Serialize.UserVisibility
{
    [DataContract]
    public enum Index
    {
        /// <summary>
        /// Underlying values count up from 0 in the order listed. This matters only where integers
        /// are stored instead of strings.
        /// </summary>
        [EnumMember(Value = "Client")]
        Client,
        [EnumMember(Value = "Trainer")]
        Trainer,
        [EnumMember(Value = "Manager")]
        Manager,
        [EnumMember(Value = "IndependentTrainer")]
        IndependentTrainer,
        [EnumMember(Value = "ContentProvider")]
        ContentProvider,
        [EnumMember(Value = "ContentUser")]
        ContentUser,
        [EnumMember(Value = "SjdAccountant")]
        SjdAccountant,
        [EnumMember(Value = "Administrator")]
        Administrator,
        [EnumMember(Value = "FrontHouseManager")]
        FrontHouseManager,
        [EnumMember(Value = "PtManager")]
        PtManager,
    }
}
