/*
 * Data model for a redeemable stat response: a wrapper holds one record, which adds stat fields to
 * the Id and timestamps shared through Record.
 */
using System;

namespace ZENNERIA.Response.Model
{
    public class RedeemableStat
    {
        public RedeemableStatRecord Model__jf__redeemablestat;
    }
    public class Record
    {
        public string Id;
        public DateTime CreatedDateTime;
        public DateTime LastModifiedDateTime;
    }

    public class RedeemableStatRecord : Record
    {
        public string RedeemableId;
        public string Statistic;
        public int Value;
        public string Action;
    }
}
