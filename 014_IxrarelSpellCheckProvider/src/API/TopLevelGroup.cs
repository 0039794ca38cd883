/*
 * Holds the name and active state of one top-level group; both are fixed at construction.
 */
namespace Ixrarel.SpellCheckProvider.API
{
    public class TopLevelGroup
    {
        public TopLevelGroup(string name, bool isActive)
        {
            this.Name = name;
            this.IsActive = isActive;
        }

        public string Name { get; }

        public bool IsActive { get; }
    }
}
