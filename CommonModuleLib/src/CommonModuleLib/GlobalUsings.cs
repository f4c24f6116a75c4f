// The panels name the tree vocabulary (CustomTreeView.NodeInfo, ...) and the bus delegates
// (IManager.DeleOnResponse) through their namespaces; these aliases give every file those names.
global using CustomTreeView = CommonCustomControlLib.CustomTreeView;
global using IManager = CommonLib.IManager;
