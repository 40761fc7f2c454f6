// Stands in for namespaces the scripts import from the game's other assemblies (its data model and tools, which
// are not in this tree), so that a script importing one without using anything from it compiles.
namespace DB.Number { }
namespace DB_Model.Scripts { }
namespace Libs { }
namespace UI { }
namespace TableTool { }
namespace AssemblyCSharp { }
