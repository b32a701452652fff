namespace Xamarin.Forms.GoogleMaps
{
    /// <summary>
    /// Type of pin to show.
    /// <para></para>
    /// <para xml:lang="ja">ピンの種類</para>
    /// </summary>
    public enum PinType
    {
        /// <summary>
        /// 汎用ピン
        /// </summary>
        Generic,

        /// <summary>
        /// 「地域」ピン
        /// </summary>
        Place,

        /// <summary>
        /// お気に入りピン
        /// </summary>
        SavedPin,

        /// <summary>
        /// 検索結果ピン
        /// </summary>
        SearchResult
    }

    /// <summary>
    /// Type of map to show.
    /// <para></para>
    /// <para xml:lang="ja">地図の種類</para>
    /// </summary>
    public enum MapType
    {
        /// <summary>
        /// Basic road map. This is the default map type.
        /// <para></para>
        /// <para xml:lang="ja">標準のマップ</para>
        /// </summary>
        Street,

        /// <summary>
        /// Satellite imagery with no labels.
        /// <para></para>
        /// <para xml:lang="ja">衛星写真のマップ</para>
        /// </summary>
        Satellite,

        /// <summary>
        /// Satellite imagery with roads and labels.
        /// <para></para>
        /// <para xml:lang="ja">衛星写真のマップに道路・ラベルを含めたマップ</para>
        /// </summary>
        Hybrid,

        /// <summary>
        /// Terrain imagery with roads, labels, and vegetation.
        /// <para></para>
        /// <para xml:lang="ja">地形のマップ</para>
        /// </summary>
        Terrain,

        /// <summary>
        /// No basemap tiles.
        /// <para></para>
        /// <para xml:lang="ja">地図なし</para>
        /// </summary>
        None
    }

    /// <summary>
    /// Types indicating the status of an animation.
    /// <para></para>
    /// <para xml:lang="ja">カメラのアニメーションの終了時の状態の種類</para>
    /// </summary>
    public enum AnimationStatus
    {
        /// <summary>
        /// Animation finished normally.
        /// <para></para>
        /// <para xml:lang="ja">正常に終了</para>
        /// </summary>
        Finished,

        /// <summary>
        /// Animation was canceled.
        /// <para></para>
        /// <para xml:lang="ja">キャンセルされた</para>
        /// </summary>
        Canceled
    }

    /// <summary>
    /// Distance type.
    /// <para></para>
    /// <para xml:lang="ja">距離単位の種類</para>
    /// </summary>
    public enum DistanceType
    {
        /// <summary>
        /// Kilometers
        /// <para></para>
        /// <para xml:lang="ja">キロメートル</para>
        /// </summary>
        Kilometers,

        /// <summary>
        /// Meters
        /// <para></para>
        /// <para xml:lang="ja">メートル</para>
        /// </summary>
        Meters,

        /// <summary>
        /// Miles
        /// <para></para>
        /// <para xml:lang="ja">マイル</para>
        /// </summary>
        Miles
    }
}
