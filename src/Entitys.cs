// Namespace the first commit imports (SceneManage: using Entitys;) and never declares; nothing
// in it is used.
namespace Entitys
{
}
