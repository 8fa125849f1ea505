/*
 * Holds a list of Call records under calls; the list stays null until it is assigned.
 */
using System.Collections.Generic;

namespace Common.Models
{
    public class CallDetails
    {
        public List<Call> calls { get; set; }
    }
}
