// Stand-in for the SimpleJSON namespace: src imports it but uses none of its types.
namespace SimpleJSON { }
