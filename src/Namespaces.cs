// Namespaces the code imports but takes nothing from.
namespace SolneDex.Bubble.Core { }
namespace SolneDex.Bubble.Utils { }
namespace SolneDex.Bubble.Renderer.BubbleRenderer { }
namespace SolneDex.Bubble.Level.Config { }
namespace SolneDex.Bubble.Level.Win { }
namespace SolneDex.Bubble.Pack { }
namespace SolneDex.Bubble.Particle { }
namespace SolneDex.Bubble.Play { }
namespace SolneDex.Facebook { }
namespace SolneDex.Optimus.UI { }
namespace SolneDex.Utilities { }
namespace SolneDex.Bubble.Play.UI { }
namespace SolneDex.Bubble.Service { }
namespace SolneDex.Optimus.Http { }
namespace SolneDex.GameObjectPool { }
