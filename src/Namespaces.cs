// The game's own namespaces that some files import and from which nothing is used.
namespace DataBase { }
namespace DataTable { }
namespace Framework { }
namespace protocol_inner { }
namespace protocol_game { }
namespace protocol_community { }
namespace REAL { }
namespace PandoraBox { }
