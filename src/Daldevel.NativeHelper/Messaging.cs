// API.Messaging (the libobjc message sends) under the name the bindings of Daldevel.NativeHelper call: in one assembly the
// plain name Messaging would otherwise mean the namespace Daldevel.Messaging. Its static members are API.Messaging's.
namespace Daldevel.NativeHelper {
	class Messaging : API.Messaging {
	}
}
