namespace Dratavo.AddonService.DataModels.Client
{


    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "9.13.17.0 (Newtonsoft.Json v11.0.0.0)")]
    public enum ModLoaderType
    {
        
        Any = 0,
        
        [Dratavo.Common.Extensions.StringValueAttribute("forge")]
        Forge = 1,
        
        [Dratavo.Common.Extensions.StringValueAttribute("cauldron")]
        Cauldron = 2,
        
        [Dratavo.Common.Extensions.StringValueAttribute("liteloader")]
        LiteLoader = 3,
        
        [Dratavo.Common.Extensions.StringValueAttribute("fabric")]
        Fabric = 4,
    }
}

#pragma warning restore  1591
