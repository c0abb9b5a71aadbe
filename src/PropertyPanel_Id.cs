namespace FantasyMaps
{
    /// <summary>
    /// Identifies a property panel; each drawing object tells through GetPropertyPanelVisible
    /// which panels it shows.
    /// </summary>
    public enum PropertyPanel_Id
    {
        COORDS,
        BORDER,
        FILL,
        FILTERS,
        EFFECTS,
        TEXT,
        LIGHT,
        EMB_LIGHT,
        CLUSTER,
        COLORREPLACE,
        GRID,
        LAYER,
        NOISE,
        REGULARIZE,
        SINGLEPOINT,
        TERRAIN_OBJECT,
        VORONOI,
        CHAR_IN_MAP,
        CHAR_MOVEMENT
    }
}
