// Namespaces that files of the tree import but that hold no type of their own here. An empty
// namespace declaration is enough for the compiler to accept the using.
namespace Melnoro.Resource.Infrastructure
{
}

namespace Melnoro.Sound.Infrastructure
{
}

namespace Melnoro.Audio
{
}

namespace Melnoro.Hotspots
{
}

namespace Melnoro.Characters
{
}

namespace Melnoro.ThreadAction
{
}

namespace Melnoro.UserPreferences
{
}

namespace Melnoro.LogicManager.MinigameDev
{
}
