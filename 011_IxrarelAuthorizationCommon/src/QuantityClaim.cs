/*
 * Pairs a claim value with an integer quantity, written as "value:quantity" by ToClaim and parsed
 * back by the two-argument constructor.
 */
using Newtonsoft.Json;
using System;
using System.Security.Claims;

namespace Ixrarel.Authorization.Common
{
    public class QuantityClaim
    {
        public string Type { get; set; }
        public string Value { get; set; }
        public int? Quantity { get; set; }

        public QuantityClaim(string type, string value)
        {
            // Appending ':' guarantees a second part, so "pv" yields quantity 0 and "pv:3" yields
            // 3; a non-numeric quantity throws.
            var valueParts = (value + ":").Split(new[] { ':' });

            if (String.IsNullOrEmpty(valueParts[1]))
            {
                Quantity = 0;
            }
            else
            {
                this.Quantity = Int32.Parse(valueParts[1]);
            }

            this.Type = type;
            this.Value = valueParts[0];
        }

        public QuantityClaim(string type, string value,int quantity)
        {
            this.Type = type;
            this.Value = value;
            this.Quantity = quantity;
        }

        public Claim ToClaim()
        {
            // Both constructors set Quantity, so round-tripping "pv" produces "pv:0".
            if (Quantity != null)
            {
                return new Claim(Type, $"{Value}:{Quantity}");
            }			

            return new Claim(Type, Value);
        }   
    }




}
