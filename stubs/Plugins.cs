// Stand-in for two editor plugins (not served by any registry): AdvancedInspector's inspector
// attributes (no behaviour) and TypeSafe's layer type, which the generated SRLayers data uses.
using System;

namespace AdvancedInspector {
    public enum HelpType { None, Info, Warning, Error }

    public sealed class AdvancedInspectorAttribute : Attribute {
        public AdvancedInspectorAttribute(bool inspectDefaultItems) {}
    }

    public sealed class HelpAttribute : Attribute {
        public HelpAttribute(HelpType type, string message) {}
    }

    public sealed class CreateDerivedAttribute : Attribute {}
}

namespace TypeSafe {
    public readonly struct Layer {
        public Layer(int index, string name) => (this.index, this.name) = (index, name);

        public int index { get; }
        public string name { get; }
        public int mask => 1 << index;
        public static explicit operator int(Layer layer) => layer.index;
    }
}
