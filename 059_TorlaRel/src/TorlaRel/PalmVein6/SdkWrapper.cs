/*
 * Declares the P/Invoke surface of palmveinsdk6.dll, plus a few managed helpers that move data
 * across it. Native structs are mirrored with sequential layout. Arrays of them are passed by
 * reference to their first element, so the native side receives one contiguous block. The helpers
 * copy data in and out: get_device_list walks and frees a native device array, the managed
 * pvsdk6_scanner_create overload marshals one DeviceInfo into temporary memory, enroll copies
 * SDK-owned templates into managed byte arrays and then frees them, and identify copies the probe
 * template and reads candidates out of a buffer it allocates. The helpers treat a status of 0 as
 * success.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace TorlaRel.PalmVein6
{
    /// <summary>
    /// SDK封装
    /// </summary>
    ///<![CDATA[
    ///函数调用顺序是非常重要的，请参考这里，确保每一步是在合理的顺序下执行：
    ///
    ///## 枚举扫描设备
    ///---
    ///枚举、获取扫描列表、创建、释放扫描列表，这一流程用于获取已接入的扫描设备。
    ///## get_device_list
    ///获取已接入设备的列表。此操作用于枚举已连接到系统的全部设备，包括非法设备，所有接入设备都会返回，应用程序可以自行筛选，并不是所有的设备都是扫描设备。
    ///遍历方法：
    ///```
    ///    List<DeviceInfo> list = new List<DeviceInfo>();
    ///    SdkWrapper.get_device_list(GetHandle(), (int)SdkWrapper.DeviceType.All, ref list);
    ///    foreach (var iter in list)
    ///    {
    ///        //do something.
    ///    }
    ///```
    ///
    ///## scanner_create
    ///创建扫描设备实例。当识别到设备是扫描设备，则可以使用设备列表的设备信息创建一个扫描对象实例，获得设备句柄。
    ///
    ///## scanner_free
    ///释放扫描对象实例。释放扫描仪实例，对于全局初始化和反初始化操作，两者必须成对。
    ///
    ///## 扫描仪操作
    ///---
    ///启动、停止扫描，是一个相对独立的操作过程，启动扫描后，SDK内部自动运行扫描动作，有（设置了的）异步反馈信息（如果扫描设备有检测到有效用户的手掌）。
    ///
    ///## scanner_open
    ///启动扫描。启动扫描操作，当扫描到有效用户掌静脉，以异步回调方式返回输出数据包。
    ///
    ///## scanner_is_open
    ///询问指定扫描设备是否已经打开，当扫描开启了一个视频流，扫描引擎在工作，产生状态和消息，扫描仪处于这个状态。这是一个同步阻塞函数。
    ///
    ///## scanner_close
    ///停止指定的设备的扫描。当扫描停止，则视频流关闭，扫描仪停止工作，输出回调应该立刻停止。
    ///
    ///## scanner_image_width
    ///获取实时图像的宽度。
    ///
    ///## scanner_image_height
    ///获取实时图像的高度。
    ///
    ///## 扫描仪异步回调设置
    ///---
    ///## scanner_set_image_callback
    ///设置实时图像数据处理回调。当开启视频流时，回调数据流，该函数为异步回调模式。
    ///
    ///## scanner_set_state_callback
    ///设置扫描仪状态处理回调。扫描仪状态和实时采集状态的回调，指纹扫描仪工作状态改变后，产生的响应回调，该函数为异步回调模式。
    ///
    ///## 图像质量检测
    ///---
    ///## scanner_set_quality_callback
    ///设置扫描图像质量回调。设置扫描仪图像质量改变后,服务主动回调该函数。该函数为异步回调.
    ///
    ///## scanner_set_enroll_min_quality
    ///设置采集最小图像质量。在采集时，算法会检测图片质量，仅当采集的图片质量达到该设置值或以上，采集到有效掌静脉图片时，才计入。
    ///
    ///## scanner_get_enroll_min_quality
    ///获取指定扫描仪的采集最小质量。用于返回到设置的采集最小质量值。
    ///
    ///## 软件防伪
    ///---
    ///将决定模式为扫描仪(硬件防伪)时，过滤掉假的掌静脉信息
    ///
    ///## scanner_set_use_sw_antifake
    ///设置指定扫描仪是否启用软件防伪功能。
    ///
    ///## scanner_get_use_sw_antifake
    ///获取指定扫描仪是否启用软件防伪功能。
    ///
    ///## 采集、取消采集
    ///---
    ///## scanner_enroll_series
    ///扫描采集一个掌静脉图片并提取其特征模板。
    ///
    ///## scanner_cancel
    ///取消正在进行的注册采集的动作。
    ///
    ///## 刷卡、刷温度
    ///---
    ///## scanner_read_card
    ///刷卡。
    ///备注：扫描仪实际支持的卡类型 ，应用程序可自行识别。
    ///
    ///## scanner_read_temperature
    ///读取当前手掌温度。
    ///
    ///## IO设置
    ///---
    ///## scanner_write_io
    ///根据应用需求配置应用于指纹设备IO接口。
    ///
    ///## 扫描仪模板处理
    ///---
    ///释放模板
    ///
    ///## pvsdk6_free_template
    ///释放掌静脉模板。
    ///]]>
    internal class SdkWrapper
    {
        /// <summary>
        /// Passed to get_device_list as an int to filter the devices returned; All is the value
        /// used in the usage example above.
        /// </summary>
        public enum DeviceType : int
        {
            /// <summary>
            /// 未知设备类型
            /// </summary>
            Unknown = 0,

            /// <summary>
            /// USB 设备
            /// </summary>
            Usb = 1,

            /// <summary>
            /// 标准以太网
            /// </summary>
            Ethernet = 2,

            /// <summary>
            /// 所有设备
            /// </summary>
            All = 3
        }

        /// <summary>
        /// Same values as the hand_type field the SDK writes into EnrollResult.
        /// </summary>
        internal enum HandType : int
        {
            Unknown = 0,
            Left = 1,
            Right = 2
        }

        internal const int max_usb_ports_size = 7;
        internal const int max_ip_addr_size = 16;

        /// <summary>
        /// Passed to pvsdk6_init_library; Matcher opens its handle with Role.Matcher.
        /// </summary>
        internal enum Role : int
        {
            Any = 0x0000,
            Matcher = 0x0001
        }

        /// <summary>
        /// Values are single bits (1, 2, 0x10, 0x20, 0x40), so they do not overlap.
        /// </summary>
        internal enum Parameters : int
        {
            EnrollTryCount = 0x0001,
            MatchingLevel = 0x0002,
            UsePreselectMatch = 0x0010,
            UseAntifake = 0x0020,
            TemplateQuality = 0x0040,
        }

        /// <summary>
        /// Under default struct marshaling a bool field maps to a 4-byte Win32 BOOL, so the layout
        /// is two 4-byte fields.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct CompareResultPrivate
        {
            internal bool matched;
            internal float score;
        }

        /// <summary>
        /// enroll passes an array of these, which the SDK fills in one call; templ.data then points
        /// to SDK memory that must be released with pvsdk6_free_template.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct EnrollResult
        {
            internal TemplateData templ;	/* 模板数据 */
            internal HandType hand_type;		/* 手掌, 0: unknown, 1: left, 2: right */
            /// <summary>
            /// Quality range 0 to 100 as written by the SDK.
            /// </summary>
            internal int quality;		/* 图像质量, 0 ~ 100 */
        };

        /// <summary>
        /// Two 4-byte fields, 8 bytes per entry, read back from the buffer that identify allocates;
        /// index refers to a position in the template array passed to the search.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct IdentifyCandidate
        {
            /// <summary>
            /// Position in the searched array, which IdentifyCollection.UserAt maps to a user id.
            /// </summary>
            internal int index;
            internal float score;
        };

        public enum PalmTypes : int
        {
            Undefined = 0,
            PalmLeft = 0x0001,
            PalmRight = 0x0002
        }

        /// <summary>
        /// Field order and types must match the native struct, because pvsdk6_scanner_write_io
        /// receives it by reference.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct IOConfig
        {
            public int level; /* GPIO初始电平, 0: low, 1: high*/
            public int period; /* 鸣叫、闪烁周期, 单位ms*/
            public int cnt; /* 鸣叫、闪烁的次数*/
        }

        /// <summary>
        /// Six IOConfig entries in a fixed order, passed as one block to pvsdk6_scanner_write_io.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct IOConfigSet
        {
            public IOConfig red_led;
            public IOConfig green_led;
            public IOConfig blue_led;
            public IOConfig beeper;
            public IOConfig relay;
            public IOConfig logic_output;
        }

        /// <summary>
        /// Describes one template by pointer and length; the struct does not own the memory, which
        /// belongs to whoever allocated it (IdentifyCollection or identify with AllocHGlobal, or
        /// the SDK after an enroll).
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct TemplateData
        {
            /// <summary>
            /// Unmanaged address; size bytes are read from here.
            /// </summary>
            internal IntPtr data;	/* 模板数据 */
            internal int size;		/* 模板大小 */
        }

        /// <summary>
        /// Callbacks use Cdecl to match the native imports. A delegate handed to a set_*_callback
        /// function must stay referenced in managed code while the scanner may call it, because the
        /// garbage collector does not track the native copy.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void torlarelsdk6_image_callback_func(IntPtr ctx, IntPtr ptr, UInt32 length);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void torlarelsdk6_state_callback_func(IntPtr ctx, UInt32 message);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void torlarelsdk6_quality_callback_func(IntPtr ctx, int quality);


        ///<![CDATA[
        ///
        ///
        ///初始化库函数
        ///
        ///建议：整个应用程序中 pvsdk6_init_library 和 pvsdk6_uninit_library 必须成对使用，避免内存释放出错
        ///]]>
        [DllImport("palmveinsdk6.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        internal static extern int pvsdk6_init_library(out System.IntPtr handle,
                                                       [MarshalAs(UnmanagedType.LPStr)] String data_path,
                                                       SdkWrapper.Role role);

        ///
        ///反初始化库函数
        ///
        [DllImport("palmveinsdk6.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int pvsdk6_uninit_library(System.IntPtr handle);

        
        ///
        ///设置掌静脉图像的特征提取器算法版本。
        ///可选择特征提取算法。
        ///
        /// 算法编码：2012提取算法=0    2015提取算法=1；2017吉林算法=2
        [DllImport("palmveinsdk6.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int pvsdk6_set_extractor_algo(System.IntPtr handle, int algo);

        
        ///
        ///获取设置的掌静脉图像的特征提取器算法版本。
        ///
        ///算法编码：2012提取算法=0    2015提取算法=1；2017吉林算法=2
        [DllImport("palmveinsdk6.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int pvsdk6_get_extractor_algo(System.IntPtr handle, out int algo);

        ///
        ///设备列表函数
        ///
        /// Handle->输入只读:SDK操作句柄
        /// Devices->输出只读:设备列表下标  
        /// DeviceType->输入只读:期望搜索的设备类型 USB or Network
        /// Count->->输出只读:返回的设备数量
        [DllImport("palmveinsdk6.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int pvsdk6_get_device_list(System.IntPtr handle, int device_type, out IntPtr devices, out int count);

        /// <summary>
        /// Releases the array returned by pvsdk6_get_device_list; get_device_list calls it after
        /// reading the entries.
        /// </summary>
        [DllImport("palmveinsdk6.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int pvsdk6_free_device_list(IntPtr devices);

        /// <summary>
        /// Raw form that takes a pointer to a marshaled DeviceInfo; callers use the overload below,
        /// which builds that pointer.
        /// </summary>
        [DllImport("palmveinsdk6.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int pvsdk6_scanner_create(IntPtr handle, IntPtr devinfo, out IntPtr hscanner);

        ///
        ///设备摧毁函数
        ///Hscanner->输入只读:要释放的扫描仪实例
        ///
        [DllImport("palmveinsdk6.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int pvsdk6_scanner_free(System.IntPtr hscanner);

        ///
        /// 扫描设备打开(开启扫描)
        /// 扫描已经设置为自动扫描，调用该函数，当扫描到掌静脉，SDK会调用扫描回调，返回掌静脉图像数据。
        ///
        [DllImport("palmveinsdk6.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int pvsdk6_scanner_open(System.IntPtr hscanner);


        /// <summary>
        /// is_open is written as an int rather than a bool.
        /// </summary>
        [DllImport("palmveinsdk6.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int pvsdk6_scanner_is_open(System.IntPtr hscanner, out int is_open);

        ///
        /// 获取扫描设备有效区域的宽度
        ///
        [DllImport("palmveinsdk6.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int pvsdk6_scanner_image_width(System.IntPtr hscanner);

        ///
        /// 获取扫描设备有效区域的高度
        ///
        [DllImport("palmveinsdk6.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int pvsdk6_scanner_image_height(System.IntPtr hscanner);


        ///  关闭设备
        [DllImport("palmveinsdk6.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int pvsdk6_scanner_close(System.IntPtr hscanner);


        ///
        ///设置实时原始图像回调函数。
        ///

        [DllImport("palmveinsdk6.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void pvsdk6_scanner_set_image_callback(IntPtr hscanner, IntPtr ctx, [MarshalAs(UnmanagedType.FunctionPtr)] torlarelsdk6_image_callback_func callback);

        ///
        /// 设置设备状态事件通知
        [DllImport("palmveinsdk6.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void pvsdk6_scanner_set_state_callback(IntPtr hscanner, IntPtr ctx, [MarshalAs(UnmanagedType.FunctionPtr)] torlarelsdk6_state_callback_func callback);

        ///
        /// 设置质量评分回调函数
        [DllImport("palmveinsdk6.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void pvsdk6_scanner_set_quality_callback(IntPtr hscanner, IntPtr ctx, [MarshalAs(UnmanagedType.FunctionPtr)] torlarelsdk6_quality_callback_func callback);

        ///
        /// 设置返回掌静脉模板最小的质量评分值
        [DllImport("palmveinsdk6.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int pvsdk6_scanner_set_enroll_min_quality(IntPtr hscanner, int quality);

        ///
        /// 获得最小的掌静脉质量
        [DllImport("palmveinsdk6.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int pvsdk6_scanner_get_enroll_min_quality(IntPtr hscanner, out int quality);

        ///
        /// 设置是否启用软件防伪
        [DllImport("palmveinsdk6.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int pvsdk6_scanner_set_use_sw_antifake(IntPtr hscanner, int use_antifake);

        ///
        /// 当前软件防伪状态
        [DllImport("palmveinsdk6.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int pvsdk6_scanner_get_use_sw_antifake(IntPtr hscanner, out int use_antifake);

        /// 
        /// 开始采集流程
        [DllImport("palmveinsdk6.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int pvsdk6_scanner_enroll_series(IntPtr hscanner, ref EnrollResult t, int series_size);

        /// 取消扫描仪正在进行的命令
        [DllImport("palmveinsdk6.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int pvsdk6_scanner_cancel(IntPtr hscanner);

        /// 释放模板（内部自动分配，需要释放）
        [DllImport("palmveinsdk6.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void pvsdk6_free_template(ref TemplateData t);

        /// 设置比对模板时的匹配精度
        [DllImport("palmveinsdk6.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int pvsdk6_set_matching_level(IntPtr hlib, int matching_level);

        /// 获取比对模板时的匹配精度
        [DllImport("palmveinsdk6.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int pvsdk6_get_matching_level(IntPtr hlib, out int matching_level);

        /// 手掌静脉模板后台比对（1:1）
        [DllImport("palmveinsdk6.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int pvsdk6_compare_templates(IntPtr hlib, TemplateData t1, TemplateData t2, ref CompareResultPrivate result);

        /// 批量手掌静脉 1:n 比对
        [DllImport("palmveinsdk6.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int pvsdk6_identify_candidates(IntPtr hlib,
            ref TemplateData t, ref TemplateData templs, int templs_size,
            IntPtr candidates, // IdentifyCandidate
            int max_candidate_count,
            out int candidate_count);

        /// 读取卡号
        [DllImport("palmveinsdk6.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int pvsdk6_scanner_read_card(IntPtr hscanner, out UInt64 card_num);

        /// 读取温度
        [DllImport("palmveinsdk6.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int pvsdk6_scanner_read_temperature(IntPtr hscanner, out float temperature);

        /// 配置IO端口
        [DllImport("palmveinsdk6.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int pvsdk6_scanner_write_io(IntPtr hscanner, ref IOConfigSet io_set);

        /// <summary>
        /// Calls the native device enumeration and copies each entry into a managed DeviceInfo
        /// appended to devices, logging a line per device and the total count. The native list is
        /// freed before returning, and the native status is returned unchanged. Existing items in
        /// devices are kept.
        /// </summary>
        internal static int get_device_list(System.IntPtr handle, int device_type, ref List<DeviceInfo> devices)
        {
            System.IntPtr devs;
            int count;

            // On success devs points to count consecutive DeviceInfo structs in native memory.
            int res = pvsdk6_get_device_list(handle, device_type, out devs, out count);
            if (0 == res)
            {
                System.IntPtr dev = devs;
                for (int i = 0; i < count; i++)
                {
                    // Copies the native entry into a managed struct, so the values stay valid
                    // after the list is freed.
                    DeviceInfo info = (DeviceInfo)Marshal.PtrToStructure(dev, typeof(DeviceInfo));

                    Console.WriteLine("scanner: type {0}, serial: {1}, {2}",
                        info.type == 1 ? "USB" : "ETH", info.serial,
                        info.type == 1 ? "pid(" + info.usb_pid + "),vid(" + info.usb_vid + "),ports[" + Utils.literalFromByteArray(info.usb_ports) + "],io_bus(" + info.usb_io_bus + "),io_addr(" + info.usb_io_addr + ")"
                        : "ip(" + Utils.stringFromByteArray(info.ip_addr) + ")");

                    devices.Add(info);
                    // Steps to the next entry: with a 100-byte DeviceInfo, entry 2 starts at devs
                    // + 200.
                    dev = dev + Marshal.SizeOf(typeof(DeviceInfo));
                }
            }

            Console.WriteLine("scanner count: {0}", count);

            // Runs whatever the status is, passing whatever devs holds.
            pvsdk6_free_device_list(devs);

            return res;
        }

        /// <summary>
        /// Managed overload that accepts a DeviceInfo by value and supplies the pointer the native
        /// function needs.
        /// </summary>
        internal static int pvsdk6_scanner_create(System.IntPtr handle, DeviceInfo devinfo, out System.IntPtr hscanner)
        {
            // Temporary native buffer exactly one DeviceInfo in size.
            IntPtr mem_dev = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(DeviceInfo)));
            int result = -1;
            try
            {
                // false: the buffer is fresh, so there is no earlier content to release before
                // writing.
                Marshal.StructureToPtr(devinfo, mem_dev, false);
                result = pvsdk6_scanner_create(handle, mem_dev, out hscanner);
            }
            finally
            {
                // The buffer is freed right after the native call returns or throws, so the SDK
                // receives it only for the length of the call.
                Marshal.FreeHGlobal(mem_dev);
            }

            return result;
        }

        /// <summary>
        /// Runs one enrollment series of enroll_tries captures and appends one (quality, template
        /// bytes) pair per capture to templs, for example 6 pairs when enroll_tries is 6. Returns
        /// the native status; on a non-zero status templs is left unchanged.
        /// </summary>
        public static int enroll(System.IntPtr hscanner, ref List<Tuple<int, byte[]>> templs, int enroll_tries = 6)
        {
            // Returns 11 without calling the SDK, since a zero-length array would have no first
            // element to pass.
            if (enroll_tries <= 0)
            {
                return 11;
            }

            // One result slot per capture; the SDK fills all of them in a single call.
            var public_enroll_result = new EnrollResult[enroll_tries];
            // Passing element 0 by reference pins the array and hands the native side a pointer to
            // the whole contiguous block of enroll_tries structs.
            int result = pvsdk6_scanner_enroll_series(hscanner, ref public_enroll_result[0], enroll_tries);

            if (result == 0)
            {
                foreach (var res in public_enroll_result)
                {
                    var pr = res;

                    // Copies the SDK-owned bytes into managed memory before they are freed below.
                    byte[] res_bytes = new byte[pr.templ.size];
                    Marshal.Copy(pr.templ.data, res_bytes, 0, pr.templ.size);

                    templs.Add(new Tuple<int, byte[]>(pr.quality, res_bytes));
                }

                // Every template is released only after all copies are made, so no pointer is read
                // after it has been freed.
                for (int i = 0; i < public_enroll_result.Length; ++i)
                {
                    //free memory
                    pvsdk6_free_template(ref public_enroll_result[i].templ);
                    Console.WriteLine("template size after free memory", public_enroll_result[i].templ.size);
                }
            }
            return result;
        }

        /// <summary>
        /// Copies the probe template into native memory, runs the 1:N search against pdb, and
        /// appends up to max_count candidates to the list. Both native allocations are freed in
        /// finally, even if the search throws. pdb must have at least one element, because pdb[0]
        /// is passed by reference.
        /// </summary>
        internal static int identify(System.IntPtr handle, byte[] templ, TemplateData[] pdb, ref List<IdentifyCandidate> candidates, int max_count)
        {
            // The SDK receives a native copy of the managed probe bytes, of the same length.
            SdkWrapper.TemplateData post_templ = new SdkWrapper.TemplateData();
            post_templ.size = templ.Count();
            post_templ.data = Marshal.AllocHGlobal(templ.Count());
            Marshal.Copy(templ, 0, post_templ.data, templ.Count());

            // Room for max_count 8-byte entries; for example max_count 10 gives 80 bytes.
            IntPtr ptr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(IdentifyCandidate)) * max_count);

            int result = 0;
            int candidateCount = 0;
            try
            {
                // pdb[0] by reference gives the native side the contiguous array of pdb.Count()
                // TemplateData structs.
                result = pvsdk6_identify_candidates(handle, ref post_templ, ref pdb[0], pdb.Count(),
                    ptr, max_count, out candidateCount);

                IntPtr ptr_ident = ptr;
                // Only candidateCount entries are read, each one 8 bytes past the last.
                for (int i = 0; i < candidateCount; ++i)
                {
                    var data = (IdentifyCandidate)System.Runtime.InteropServices.Marshal.PtrToStructure(ptr_ident, typeof(IdentifyCandidate));
                    candidates.Add(data);
                    ptr_ident = ptr_ident + Marshal.SizeOf(typeof(IdentifyCandidate));
                }
            }
            finally
            {
                // Frees the probe copy and the candidate buffer; the template pointers inside pdb
                // are not freed here and stay owned by the caller.
                Marshal.FreeHGlobal(post_templ.data);
                Marshal.FreeHGlobal(ptr);
            }

            return result;
        }
    }
}
