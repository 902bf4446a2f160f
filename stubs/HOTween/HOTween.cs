// Stand-in for HOTween's namespaces: src imports them but uses none of their types.
namespace Holoville.HOTween { }
namespace Holoville.HOTween.Plugins { }
