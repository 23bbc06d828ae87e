using System;
using System.Collections.Generic;
using ZENNERIA.Response.Model;

//This request encapsulate the query/result sent by an API request.
public class DaltaRiaApiDeliveryResponse
{
    public bool success;
    public string message;
    public List<DaltaRiaApiDeliveryResponseData> data;
}

public class DaltaRiaApiDeliveryResponseData
{
    /// <summary>
    /// Inside this class, Record means the nested type below, not ZENNERIA.Response.Model.Record,
    /// even though that namespace is imported.
    /// </summary>
    public Record Model__jf__delivery;

    public class Record
    {

        public class Stat
        {
            public string StatName;
            public string Operation;
            public int Value;
        }

        public string Id;
        public string UserId;
        public string Platform;
        public string Type;
        public int Value;
        public List<Stat> Stats;
        public bool Delivered;
        public DateTime CreatedDateTime;
        public DateTime LastModifiedDateTime;
    }
}
