// Stand-in for the TweenEngine namespace: src imports it but uses none of its types.
namespace TweenEngine { }
