// Namespaces that some files import but take no type from.
namespace ShortGeneric
{
}

namespace SmallWorld
{
}

namespace Chara.Helper
{
}

namespace SolvoVan
{
}

namespace Com.Game.Module
{
}
