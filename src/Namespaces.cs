// Пространства имен, которые файлы подключают, но из которых ничего не используют.
namespace GameLogic { }
namespace Tutorial { }
namespace ReplaySystem { }
namespace PropertyInfo { }
namespace Assets.Scripts { }
namespace AssemblyCSharp { }
namespace ScriptsAdapter.Generator { }
namespace SqlAdapter.ModelDD { }
namespace SqlAdapter.ModelHelpers { }
namespace SqlAdapter.PlayerShipService { }
