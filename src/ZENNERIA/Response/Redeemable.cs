/*
 * Response whose data is a list of redeemable stat wrappers.
 */
using System.Collections.Generic;
using ZENNERIA.Response.Model;

namespace ZENNERIA.Response
{
    public class Redeemable : Response<List<RedeemableStat>>
    {
        
    }
}
