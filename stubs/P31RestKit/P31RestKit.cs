// Stand-in for Prime31's P31 and P31RestKit namespaces: src imports them but uses none of their types.
namespace P31 { }
namespace P31RestKit { }
