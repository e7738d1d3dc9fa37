/*
 * A plain list of PhoneNumber items that adds nothing to List.
 */
using System.Collections.Generic;

namespace IxroDor.Importer
{
    public class PhoneNumbers : List<PhoneNumber>
    {
        public PhoneNumbers() { }
    }
}
