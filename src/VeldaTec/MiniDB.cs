// Namespace the first commit imports (using VeldaTec.MiniDB;) and never declares; nothing in it
// is used.
namespace VeldaTec.MiniDB
{
}
