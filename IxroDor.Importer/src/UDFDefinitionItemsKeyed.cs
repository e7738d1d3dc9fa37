/*
 * Collection of UDFDefinition items, each looked up by its own KeyNameUpper value.
 */
using System.Collections.ObjectModel;

namespace IxroDor.Importer
{
	public class UDFDefinitionItemsKeyed : KeyedCollection<string, UDFDefinition> {
		public UDFDefinitionItemsKeyed() {
		}

		protected override string GetKeyForItem(UDFDefinition item) {
			return item.KeyNameUpper;
		}
	}
}
