// Stands in for the macOS framework (AVFoundation): the program's files import the namespace and use none of its
// types, so it holds no public type.
namespace AVFoundation
{
	static class AVFoundationNamespace
	{
	}
}
