// 汉字转拼音（无声调，每个音节首字母大写），其它字符原样保留；用于生成文件名。
// 数据覆盖 GB2312 的 6763 个汉字：按 GB2312 区位顺序，每字 9 位，为音节表中的序号（0 为无）。
// 一级字取 GB2312 排序所依的读音，二级字取常用读音（由 Debian 的 go-pinyin 字典生成）。
using System;
using System.Text;

namespace MyPinYin
{
    public static class PinYinConverter
    {
        private static readonly string[] syllables = (
            "a ai an ang ao ba bai ban bang bao bei ben beng bi bian biao bie bin bing bo bu ca cai can cang cao ce cen "
            + "ceng cha chai chan chang chao che chen cheng chi chong chou chu chuai chuan chuang chui chun chuo ci cong cou "
            + "cu cuan cui cun cuo da dai dan dang dao de deng di dian diao die ding diu dong dou du duan dui dun duo e ei en "
            + "er fa fan fang fei fen feng fo fou fu ga gai gan gang gao ge gei gen geng gong gou gu gua guai guan guang gui "
            + "gun guo ha hai han hang hao he hei hen heng hong hou hu hua huai huan huang hui hun huo ji jia jian jiang jiao "
            + "jie jin jing jiong jiu ju juan jue jun ka kai kan kang kao ke ken keng kong kou ku kua kuai kuan kuang kui kun "
            + "kuo la lai lan lang lao le lei leng li lia lian liang liao lie lin ling liu long lou lu luan lun luo lv lve ma "
            + "mai man mang mao me mei men meng mi mian miao mie min ming miu mo mou mu n na nai nan nang nao ne nei nen neng "
            + "ni nian niang niao nie nin ning niu nong nou nu nuan nuo nv nve o ou pa pai pan pang pao pei pen peng pi pian "
            + "piao pie pin ping po pou pu qi qia qian qiang qiao qie qin qing qiong qiu qu quan que qun ran rang rao re ren "
            + "reng ri rong rou ru ruan rui run ruo sa sai san sang sao se sen seng sha shai shan shang shao she shen sheng "
            + "shi shou shu shua shuai shuan shuang shui shun shuo si song sou su suan sui sun suo ta tai tan tang tao te "
            + "teng ti tian tiao tie ting tong tou tu tuan tui tun tuo wa wai wan wang wei wen weng wo wu xi xia xian xiang "
            + "xiao xie xin xing xiong xiu xu xuan xue xun ya yan yang yao ye yi yin ying yo yong you yu yuan yue yun za zai "
            + "zan zang zao ze zei zen zeng zha zhai zhan zhang zhao zhe zhen zheng zhi zhong zhou zhu zhua zhuai zhuan "
            + "zhuang zhui zhun zhuo zi zong zou zu zuan zui zun zuo").Split(' ');

        private static readonly byte[] codes = Convert.FromBase64String(
            "AIBAQCAQCAQCAQCAQCAQCAQDAYDAYDAYDAYDAgEAgFAoFAoFAoFAoFAwGAwGAwGAwGAwGAwGAwGAwGAwGA4HA4HA4HA4HBAIBAIBAIBAIBAIBAIBAIBA"
            + "JBIJBIJBIJBIJBIJBIKBQKBQKBQKBQKBQKBQKBQKBQKBYLBYLBYLBYLBYLBYLBYLBYMBgMBgNBoNBoNBoOBwOBwOBwOBwOBwOBwOBwOBwOBwOBwOBwOB"
            + "wPB4PB4PB4PB4PB4PB4QCAQCARCIRCISCQSCQSCQTCYTCYTCYTCYTCgUCgUCgUCgUCgUCgUCgUCgUCgUCgVCoVCoVCoVCoVCoVCwXC4XC4XC4XC4XC4X"
            + "DAYDAYDAYDAZDIZDIZDQaDQaDQbDYbDYbDodDweDweDweDweDweDwfD4fEAgEAgEAgEAgEAgEIhEIhEIhEIhEIhEIhEIiEQiEQiEQiEQiEYjEYjEYjEg"
            + "kEgkEgkEgkEgkEolEolEolEolEolEolEolEomEwmEwmEwmEwmEwmEwmEwmEwnE4nE4nFAoFAoFAoFAoFAoFAoFIpFIpFIpFIpFIpFIpFIpFIpFQrFYrF"
            + "YrFYrFgsFgsFgsFotFotFouFwuFwuFwuF4vGAwGAwGAwGAwGAwGAwGIxGIxGIxGQzGYzGY0Gg0Go1Go1Go1Go1Gw2Gw3G43G43G44HA4HA4HA5HI5HI5"
            + "HI5HI5HI5HI6HQ6HQ6HQ6HQ6HQ6HQ6HQ6HY7HY7HY8Hg8Hg8Hg8Hg8Hg8Hg9Ho9Hw+Hw+Hw+Hw/H4/H4/H4/H4/H4/H4/H4/H4/H4/IBAIBAIBAIBAIB"
            + "AIBAIBAIBAIJBIJBIJBIJBIJCIRCIRCIRCIZDIZDIZDIZDIZEIpFIpFIpFIpFIpFIxGIxGIxGIxGI5HI5HI5HI5HI5HI5HI5HJBIJBIJBIJJJJJJJRKJ"
            + "RKJRKJRKJRLJZLJZLJZLJZLJZLJZMJhMJhMJhMJhMJhMJhMJxPJ5PJ5PJ5PJ5QKBQKBQKBQKBRKJRKJRKJRKJRKJRKJRKJRKJRKRSKRSKRSKRSKRSKRT"
            + "KZTKZTKZTKZTKZTKZUKhUKhUKhUKhUKhUKhUKhUKpVKpVKpVKpVKpVKpVKpVKpWK5YLBYLBYLBYLBYLBYLBYLBYLBYLBYLBYLBYLBYLBYLBYLBYLBYLB"
            + "YLBYLBYLBYLBYLBYLJZLRaLRaLRaLZbLZbLZbLZbLZbLZcLhcLhcLhcLhcLpdLpdLpdLpdLpdLxeLxeLxeLxeLxeLxeLxeLxeLxfMBgMJhMJhMJhMJiM"
            + "RiMRiMRiMRiMRiMRiMRiMZjMZjMZjMZjMZkMhkMhkMhkMhkMhkMhkMhkMhkMhlMplMplMpmMxmM5nM5nM5nM5nM5nM5oNBoNJpNJpNJpNJpNJpNJpNJp"
            + "NJpNRqNRrNZrNZrNZsNptNptNptNpuNxuNxuNxuNxuNxuNxuNxuNxuNxuN5vN5wOBwOBwOBwOBwOJxOJxOJxOJxOJxOJxOJxOJxOJxORyOZzOZzOh0Oh"
            + "0Oh1Op1Op1Op1Op1Ox2Ox2Ox2Ox3O53O53O53O53O53O53O53O53O54PB4PB4PB4PB4PJ5PJ5PJ6PR6PR6PR6PR6PR6PR6PR7PZ7PZ7PZ7PZ7PZ7PZ7P"
            + "Z8Ph8Ph8Ph8Ph8Ph8Ph8Ph8Ph8Ph8Ph8Pp9Pp9Pp9Px+Px+Px+Px+Px+P5/P5/P5/P5/P5/P5/P5/P5/P5/P5/P5/P5/P5/P5/P5/P5/P5/P5/P5/P5/"
            + "P5/P5/P5/P5/P5/P5/P6AQCAQCAQCAQCAQCAQCAQCAQCAQKBQKBQKBQKBQKBQKBQKBQKBQKBQKBQKBQKBQKBQKBQKBQKBQKBQKBQKBQKBQSCQSCQSCQS"
            + "CQSCQSCQSDQaDQaDQaDQaDQaDQaDQaDQaDQaDQaDQaDQaDQaDQaEQiEQiEQiEQiEQiEQiEQiEQiEQiEQiEQiEQiEQiEQqFQqFQqFQqFQqFQqFQqFQqFQ"
            + "qFQqFQyGQyGQyGQyGQyGQyGQyGQyGQyGQyGQyGQyGQyHQ6IRCIRCIRCIRCIRCIRCIRCIRCIRKJRKJRKJRKJRKJRKJRKJRKJRKJRKJRKJRKJRKKRSKRSK"
            + "RSKRaLRaLRaLRaLRaLRiMRiMRiMRiMRiMRiNRqNRqORyORyOR6PR6PR6PSCQSCQSCQSCRSKRSKSSSSSSSSSSSSSSSSSSSSSSSaTSaTSiUSqVSqVSyWSy"
            + "WS6XS6XS6XS6YTCYTCYTKZTKZTSaTabTabTabTabTicTicTicTicTicTidTqdTqeTyeTyfT6fT6fT6fUCgUChUKhUKhUKhUKhUKhUKhUKhUSiUSiUSiU"
            + "SjUajUajUajUajUikUqlUqlUqlUqlUqlUqmUymU6nU6nU6nU6nU6nU6nU6nU6nU6nU6nU6nU6nU6nU6nU6nU6nU6nVCpVKpVKpVKpVKpVKpVKpVKqVSq"
            + "VSqVSqVSqVSqVarVarVarVarVarVarVasVisVisVqtVqtVqtVqtVqtVqtVyuVyuVyuVyuVyuVyuVyuV6vV6vV6vV6vV6vV6wWCwWCwWCwWCwWKxWKxWK"
            + "xWSyWSyWSyWSyWSyWSyWSyWSyWSyWSyWy2Wy2Wy2Wy2Wy2Wy2Wy2WazWazWazW63Wi0Wi0Wi0Wi1Wq1Wq1Wq1Wq1Wq1Wq4XC4XC4XC4XC4XK5XK5XK5X"
            + "S6XS6XS6XS6XS7Xa7Xa7Xa8Xi8Xi8Xi8Xi8Xi8Xi9Xy+Xy+Xy+Xy+Xy+Xy+Xy+Xy+X6/X7AYDAYDAYDAYDBYLBYLBYLBYLBYLBYLBYLCYTCYTCYTCYTC"
            + "YbDYbDYbDYbDYjEYrFYrFYrFYzGYzGYzGY7IZDIZDIZDIZDIZDIZDIZDIZDIZLJZLKZTKZTKZTKZTKZTKZTKZTKZjMZjMZjMZjNZrNZrNZzOZzPaDQaD"
            + "QaDRaTSabUarVarVarVarVarVarWazWazWazWa7XbDYbLZbLZbLZbLabbbbbbbbbbjcbjcbrdbrdb7fb7icDjcbhcLhcLkcrlcrlcrlcrmczmczmcznc"
            + "7nc7nc7odDodDodDodDpdLpdLpdTqdTqdTqdTrdbrdbrdbrdbrdjsdrtdrtdrtdrtdrtdrtdrtdzudzudzudzudzudzudzudzudzvd7vd7weDweDxeLy"
            + "eTyeTyebzebzebzebzeb0ej0ej0ej0ej0ez2ez2ez2ez2ez2ez2ez2ez3e73e73e73e73e73e73e73e73e73e73e73e73e73e73e73e73e73e74fD4fL"
            + "5fL5fL5fL5fL5fL5fL5fL5fL5fL5fL5fT6fT6fT6fT6fb7fb7fb7fb7fb7fb7fb7fb8fj8fj8fr9fr9fr9fr9fr9fr+fz+fz+fz+fz+fz+fz+f7/gEAg"
            + "EAgEAgEAgMBgMBgMBgMBgMBgMBgMCgUCgUCgUCgUCgUCgcDgcDgcDgcDgkEgsFgsFg0Gg0Gg0Hg8HhEIhMJhMJhMJhMJhMJhUKhcMhkMhkMhkMhkMhkN"
            + "hsNh0Oh0Oh0Oh0Oh0Oh8PiEQiERiMSiUTicTikUikUisVisVi0Wi0Xi8Xi8YjEYjMajcbjcbjcbjcbjccjkdjsdjsdjsdjsdjsdjsdjsdjsej0ej0ej0"
            + "ej0fj8fj8fj8fj8fj8fkEgkEgkEgkEgkEgkEgkMhkMhkMhkMhkMhkMhkMhkMhkUikUikUikUikUikUjkcjkcjkcjkcjkcjkcjkcjkcjkcjkcjkcjkcjk"
            + "cjkcjkcjkcjkcjkcjkcjkcjkcjkcjkcjkkkkkkkkkkkkkkkkslkslkslkslkslkslkslkslkslkslkslkslkslkslkslkslksmk0nk8nk8olEplMplUq"
            + "lUqlcrlcrlkslkslstlstlstlstlstlstlstlstl0ul0ul0ul0ul8vl8vmEwmEwmEwmEwmEwmEwmMxmMymUymUymUymUymUymczmc0mk0mk0mk0mk1ms"
            + "1ms1ms1ms1m02m02m02m02m03m83m83m83m83m83m83m83m83m84nE4nE4nE4nE4nE4nE4nM5nM5nM5nM5nM5nM6nc7nc7nk8nk8nk8nk8nk8nk8nk8n"
            + "k9ns9ns9ns9ns+n0+n0+n8/n9AoFAoFAoFAoFAoFBoNBoNBoNBoNBoNBoNBoVCoVCodDodDodDodDodDodEolFotFotFotGo1Go9Ho9Ho9Ho9Ho9Ho9I"
            + "pFIpFIpFIpNJpVKpVKpVKpVKpVKpVKpVKpVKpVLpdLpdLpdLpdLpdMplMplMplMplMplMplMplMplMplMplMplMplMplMplMplMplMptNptNptNptNpt"
            + "Np1Op1Pp9Pp9Pp9Pp9PqFQqFQqFQqFQqFQqFQqFQqFQqFQqFQqFQqFQqFQqFQqFRqNRqNRqNRqNRqNRqNRqNRqNRqNRqNRqNRqNRqNRqNRqNRqNRqNRq"
            + "VSqVSqVSqVSqVSqVSqVTqdTqdTqdTqdTqdTqdTqdTqdTqdTqdTqdTqdTqdUqlUqlUqlUqlUqlUqlUqlUqlUqlUqlVqtVqtVqtVqtVqtVqtVqtVqtVqtW"
            + "q1Wq1Wq1Wq1Wq1Wq1Wq1Wq1Wq1Wq1Wq9Xq9Xq9Xq9Xq9XrFYrFYrFYrFYrFYrFYrFYrFZrNZrNZrNZrVarVarVarVarVbrdbrdbrdbrdbrdbrdbrdbrd"
            + "brdbrlcrlcrlcrlcrlcrtdrtdrtdr1er1er1er1er1er1er1er9fr9fr9fr9fr9fr9fr9fr9fsFgsFgsFgsFgsFgsFgsFgsFgsFgsFgsFgsFgsFgsFgs"
            + "FgsFgsFhsNhsNhsNhsNhsNhsNhsNhsNhsVisVisVisVisVisVisVisVjsdjsdjsdjsdjsdjsdjsdjslkslkslkslkslkslkslkslkslkslkslkslkslk"
            + "slkslkslkslkslkslkslkslkslkslkslkslkslksllstlstlstlstlstlstlstlstms1ms1ms1ms1ms1ms1ms1ms1ms1ntFotFotFotFotFotFotFotF"
            + "ptNptNptNptNptNptNptNptNptNptNqtVqtVqtVqtVqtVqtVqtVqtVqtVqtVqtVqtVqtVqtVqtVqtVqtVqtVqtVqtVqtVqtVqtdrtdrtdrtdrtdrtdrt"
            + "drtdrtdrtdrtlstlstlstlstlsttttttttttttttttttt1ut1vt9vt9vt9vuFwuFwuNxuNyuVyuVyuVyuVyuVyuVyuVzudzud0ut2u12u13u93u93u93"
            + "u93u93u93u94vF4vF4vF5vN5vN5vN5vN5vN5vN5vN5vN5vV6vV6vV6vV6vV6vV6vV6vV7vd7vd7vd7vd7vd8vl8vl8vl8vl8vl9vt9vt9vt9vt9vt9vt"
            + "9vt9vt+v1+v1+v1+v1+v1+v1+v1+v9/v9/v9/v9/v9/v9/v9/v9/v9/v9/v9/v9/v9/v9/v9/v9/v9/v9/v9/v9/v9/v+AwGAwGAwGAwGAwGAwOBwOBw"
            + "OBwOBwOBwOBwOBwWCwWCwWCwWCwWCwWCwWCwWCwWCwWCwWCwWCwWCweDwmFwuFwuFwuGw2Gw2Gw2Gw+Hw+Hw+HxGIxOJxOJxOJxOJxOJxOKxWKxWKxWK"
            + "xWKxWKxWKxWKxeLxeLxeLxeMxmMxmNxuNxuNxuNxuOx2Px+Px+QyGRyORyORyORyIAAAAAAAFJ/qBaa0TdxgEpeaBMNVqeIOo9isV/H9XsqctRdnOCP7"
            + "NYh/e7BBcYMlzkA3sCLltjsBSehpTgPuZltI8slNQyXNKOT5/jtKTLwRb7P1kQ9LhJDvSkiZeZUJtTur9IqAhDKQwTbRtpshjoNHapZP5PtKYR+Csk+D"
            + "6DbrJFFgU8AU9qedoe5VfMSc+Jkq1p4OnhnSqJKlgqx/pmLWM4CThE1RQyBQaIoNcHVBo0gfONtg0H9Rrx1NYgTgKex1LBYmEtoVgChqXlWWb1CdmWql"
            + "CZ3VlTlzBwDGsCEOsdcqJaJkOI/vcBsibUplP58kJjgV+PtbfZdTZNxmJplqkIgmQkQNdsZMtVcAY/xTvZA7mEjYN8QN1faLsF5EiEQpYqD5QwIIGRBd"
            + "YLV/bOMFruph7TlRNz/Ta7qBSCbuBdjH82QF/wSZfh6tqnsxdqJYd03sCKsFlvT0juMVxVFJ6XMBj5xLzArdWl9WRdlfI7EMtB4MgAMJhQkp/tBxplQL"
            + "19Tbusine4ILawICyEYmo7VZQFr5CIqOjseaBasolkZrrystd/AdkdzWdtDi45S5CsqmOxeta6tCqE1Xd1kDSDZpHfJ/pT/e9ULFgtpTP6nJiJd1/iFT"
            + "EIxftQfL3joPwSWsjILbxWAGZSJgr+ExYVzYsq8sz/YsffM8g4OGCJoJ8wVAfZYhNYgR8rzGP6DE6CWtYrxgQq5mZ1wKPB0jp9pJi+tKnodTLEytI/kJ"
            + "nUVmFyGe9RlyFZr3A0lEM/tR6BxYoY6GtgRI7QNKsxkNz4KsJqlMECOe6cqJMBTmoCxc9cQF9kcOZBOBdOOB/U4JQMsUVmtUwYBGqKpGatgKWrarPleR"
            + "cQx5/YBRe51qx1plkp0vBxwm0Or1TLqnP0BOhRbLBMVkTapHFkqNxdVpVZZLckX9EEhYdAFQiDt1kWyMntjATMP5mA6JeqsfJnIV3r79tQDrgTTlrkpO"
            + "FSBll5cMWWtmv5uvlWWWQGhbPTurGJP2OZ9knQ5kYVEx/Sw8Ul3r9iLFQsg5U5MBwLNb9stuRpZMiuIrbJbQtMtTZ/kJ8HCsslVBwwNB8rVkc6ZJZ/Yj"
            + "Bu7dMDJXAmUZhqF3mlyqORP5VubhYatwt7nJ3Gsbs46ChDUSnkwqIQ4ZynTiEtCcREvsomQixS7kPj9AswI6SbJxEk0LwBZZwIQCAU0NtBEzrUoaeD3s"
            + "wNl4/YLtRarewqQbkfqyDo+OCFRdkijuhwWPzPpiBZy0O6utNqf1qPVMv7rnAouZrplPXV6LBRP73fL3gNfqYFDihAx3SRFQFaHJjXjFshFQdevyjUEu"
            + "sBkqprSqLhlipNvplqG6xxS+kUuP96Vo+CVkIAmdIzr1hOygqIhPdivyDgMdgUAAZoXDcttSdRThiZkkzByKU9qqdlmNkNa1asgGbBO4eplMXzQvSGRa"
            + "rq1ePQrP0zst/kc4o1RhNqE1kqgUtR9D0vZFaQsVwrPd1QNLqrVUo4DtQOMIFQogqyts1XHg2EFQv7lE9QRwhFkuB7cO4pdo4sORapYEVkslBsAbR1eS"
            + "VtBcufKcTtknkCflYKYhpYoO41tqcJimw77B0wfNoQz7E4pVrAnp8lFgph1YqQmq2TqIUVqENRpp9JkBgZxnsDNz6dD6lT3loeKtrZTCJTBMgPppvpik"
            + "LclWCysMto6uXi1rjoo51YqGPVMViAvtlPmCP9bPk5ryCV53r0OmFQUFMxKKDgJqK+PWCe9RlxHxLuYRbKYxkJnWUoq1gYSDl57rbsQNcp6+sD9SUgXd"
            + "meynh01PoOrRYnDpYx7s1VUIaO61PSpwVkWVcLcllsdj9BECgmSnHQgVMOewOOGJN1Ws1sKhwAzCNI7YNpEjbfL5qCrfJ6QKBF9fqCHudkJ6AQw5OzpC"
            + "qngFVnkETlMPSyFZ7gFSApjmqvqatRNWYcyT5/PlEv6Rv5/JgYqKJECGb7BLAOtQjlhTsFQtQOQuKNLctUtHGBjr8r8HkqzQbyDynedIqc0H9MJiGCCE"
            + "EIOEDfAtroFQMbIdwCeQmU9gfTwEKlvVRjoObC4lJZLJYb+KQiLBVxlpYxlkb45qp4d6ne6Sw4Yv9QAqvjoQGIgP9UltqwJepSbtrukpbqxYwJYFI5S5"
            + "vQRhqs8Vz3KceNRLkivgVKxSSqk8YZ8loPMeHYqFvsOLqnsiBCTwXSlZMXqyruyCfL7PWOsR/FdvtBDP9MCVNRaSWBAHL0YqAJ5irdfN9iWtRPipe9me"
            + "53TtgGNKEiJXlqtdSaACnCFPdmGoxrl6ewYgKyB1wptMts5qAQe4eXCndzDsUQQIpEoxqpSc2CZt/viwRDzWVSqtpv9Hv6uMY/U5LEqRUdfg9/vpoe9A"
            + "MqIPB0NKEWaKAdbKJkLCLxU0VwpKhHfN7WotVRrQI/ROMkLOu6pUJ/eSJgBIFokWweRNcX1mvpTmszqxdGpdlgShmCqyFfT3FM4wR3Ldsf1HRb7fqyyF"
            + "RRNrUtgVoUD1pArIGcenttVLwHR/CVkhJMMiSWV/sl9O6nsUjv8CWV8a1LF+KGSyVtMQL6QB/P6PHxaQNxcquCoNuzuexZT5bOE3Ltzq9tQ5xuC8tQha"
            + "r3EtjEVgPgVNxpricATGo1esVRZ4Mkabsl/xRaQt9UEAP46LAgP9RH9qMaFgKBQTyXhkqBkP6JQLvSL8iYHLwHXjKGqBislEKye0BeI8qYrItfsqStr2"
            + "EyDI5CtNrNdsp8MPaGh82MWIZlifKwIqNWSAkOByJlvsBv6GNBFsCZiZtd99YNGWo3dVKbCGsBTtWLIaBGTOYVIJklEtmLy2CU7v4qMjAi8dVKttVRsk"
            + "bq8gCETRMvCAQkpjMh3KZ/UNqda8vKGaqvslhphKfUjO+Crk2sdhqBuX4isB3tVMJAKrgPoqvXUettktRRmVTRY0CA8rdRU53Q53KcjltTv8BO5YyLBv"
            + "4wvs+e4gqOJqMGnU3JKAPjiadhxUDfLFnT3JK8X5ctVqHFdYZ/LY7PwjJVfxIPKpQASnWF3oI/T9HLFYXdSfd4IrQL1Pe5JBZDEhHQg/rgPvhqiz+gJK"
            + "HyCCzACiPv5YLFbYSWJTDHUitdkmWKEzJUCBH80r7VmTuiEvTi8STGeAlR6tMlAB0CnpRvsgpVELBcMinsDuUKnP92OJnRSFLNkel7VdDFcdX4fcQVmy"
            + "JBD5KSQoR+A1qvxkST0CoUtjKm5Alkjrk1BzVdxLSKjJ9pEqAaFjHZBsqOwRDIh4gRsjZBv0YE84AcOUagnSUuynLpMG63V6OQKifqJAL6cIMHqSTpkP"
            + "zrRU3xT8R0tJgel56ASxfRTXzILyKZivsiACQQnC6WtoxtcH4gRb2WRJUL2Gj6Hx+xNkDwQwEhG9/B2KZElWx/LCiSUJvp/jDWLEGNKDOFRehCO9oRFr"
            + "BV9MhFWUBE0tJ9/MtaWYUU5ktVTnlQYYDBYuO5MGC+qFiQNmvivVaDRFqO6yM7RIaEU8dU9pLaSHV3dWCriAr9kv6jqA3qcbwRTMlMtVqHSfsh2D6xQE"
            + "XEzIBB/PYQWtmvCwsooBCgshAdxAgNkl1Rf+IB9inxGSVqryJtVkDzMhKFXzoHaALyTVIlVKBCApngORJLHALBS2B6hE18fUOdDuraMGyFUuKEUtPyjn"
            + "DlWKCbzIIRDHSubZlTgFm5ue5vQhxsySNxMwrZXUWOEOeR3fMAP4fPheYBYd0QqZwQhiI1lExuMhxU9pgt3gCuEtpf6AaF/lsBoCee6DsLJkN8j9QU4p"
            + "LD6fz3qNqKZrNdkd0+gVKUTAF0MZxYTiSLEvtVpWMAB68foFXS7XFrqImnDpkZ7DTwnFRqmAvUnXjtPjojp+YAgVLEU5HgJXsz+qUjwVqP5HP6BveKO7"
            + "/eg4kVzManls+QAPEyWB1TsECv1tkZcc0fqr+ub8wUSfNHBw6Strqt9Th7OxjKanBwmmDEIyyJBpIFwHwUUGBtVqE9RbLiFcdsgOwAIKReWWCudRj9MY"
            + "EkDQnYD9bCAgEbBw/fU0Qk4qNTYIGU8+qOKDCtxcVO1wGFbhsAQRgP9kV1RwRTQLvONkYN/e73sQ8LEBRCJVmKuDOviCkZDLeBshkGdHqbGv9gjgloal"
            + "TrrO88rZtnCjCqDqKJU9ekY3JT/rozCIKmqBLD6v5Yjqno6ACk2Tj7B1TqZ/QaqP4vPImv5ACl/QJCFWARJLG7vhrZdD3FKLexRGeCVogVmOq1/ILIrT"
            + "Idx3RceMmKMUwv+KfyGtSnptAP7rKcbsoCqa5EiJBU+xSTtQvp7FtdHw8zRSJWsBFD/WdQuDJAqvBdXtJSAzzayymBYO02NKEphPP6DqleMKnVKBkc+N"
            + "UbPR/fyuxhTTohMjVaxBkeKKhCJkALB7B8XAr3mpnsSkCFdXTFtBpjuQU44sI4fa6QKJhpjBaEoSXMg/OxeSQOWL4TQSI6+A1gVVVpYmqlgn85tAQTq8"
            + "gs+P+KrUCRASPSsZB8YJ/RmCYL3AsgVo5FNpqVkgJHU7+DADKlpqFgqMAN13");

        public static string Get(string text)
        {
            Encoding gb2312 = Encoding.GetEncoding("gb2312");
            StringBuilder sb = new StringBuilder();
            foreach (char c in text)
            {
                byte[] b = gb2312.GetBytes(c.ToString());
                int i = b.Length == 2 ? (b[0] - 0xB0) * 94 + b[1] - 0xA1 : -1;
                int v = i < 0 || i >= 6768 ? 0 : ((codes[i * 9 / 8] << 8 | codes[i * 9 / 8 + 1]) >> (7 - i * 9 % 8)) & 511;
                if (v == 0)
                    sb.Append(c);
                else
                    sb.Append(char.ToUpperInvariant(syllables[v - 1][0])).Append(syllables[v - 1], 1, syllables[v - 1].Length - 1);
            }
            return sb.ToString();
        }
    }
}
