using System;

namespace VCTBiz
{
    /// <summary>
    /// 图层已存在判断事件参数（针对己存在图层询问是否继续处理进行处理）
    /// </summary>
    public class LayerExistArgs : EventArgs
    {
        /// <summary>
        /// Handlers set this to choose whether an existing layer is overwritten; the default is
        /// false.
        /// </summary>
        public bool overwrite;//是否覆盖
        public LayerExistArgs(){}
    }//#endof LayerExistArgs
    /// <summary>
    /// 图层导入前确认？
    /// </summary>
    public class BeforeLayerImpArgs : EventArgs
    {
        /// <summary>
        /// Handlers set this to true to skip the import of this layer.
        /// </summary>
        public bool Cancel;
        public BeforeLayerImpArgs() { }
    }//#endof BeforeLayerImpArgs
    /// <summary>
    /// 图层消息事件参数
    /// </summary>
    public class LayerCheckArgs : EventArgs
    {
        /// <summary>
        /// 当前数据消息
        /// </summary>
        public MyLayer layer;
        /// <summary>
        /// 继续数据检查?
        /// </summary>
        public bool Cancel = false;
        /// <summary>
        /// Layer starts null and Cancel false until the raiser fills them in.
        /// </summary>
        public LayerCheckArgs()
        { }
    }//#endof LayerCheckArgs
}
