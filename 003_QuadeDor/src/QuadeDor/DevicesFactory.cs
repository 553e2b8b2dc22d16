/*
 * Maps a type name to a new instance of the matching object class; Program passes an instance of
 * this factory to App.Init at startup.
 */
using CSharpRunUtils;
using CSharpRunUtils.IntellectTree;
using QuadeDor.bacnetwrapper_run.IntellectObjects;

namespace QuadeDor
{
  namespace bacnetwrapper_run
  {
    internal class DevicesFactory : IIntellectObjectFactory
    {

      public IntellectObject Create(string type)
      {
      	switch (type)
      	{
      		case "BACNET" :
      			return new IntellectBacnet();
      		case "BACNET_DEVICE":
      			return new IntellectBacnetDevice();
      		case "BACNET_OBJECT":
      			return new IntellectBacnetObject();
      		case "BACNET_PROPERTY":
      			return new IntellectBacnetProperty();
      		case "BACNET_RULE":
      			return new IntellectBacetRule();
      		case "BACNET_PROVIDER":
      			return new IntellectBacnetProviderObject();
      		// Any other name, including null or a differently cased one, yields null instead of an
      		// exception.
      		default :
      			return null;
      	}
      }
    }
  }
}
