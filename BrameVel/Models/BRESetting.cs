/*
 * Pairs a control id with the string value it holds.
 */
namespace BrameVel.Models
{
   public class BRESetting
    {

        public string ControlId { get; set; }

        public string Value { get; set; }


    }
}
