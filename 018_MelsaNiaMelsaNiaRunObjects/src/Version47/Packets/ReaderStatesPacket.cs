namespace MelsaNia.MelsaNiaRun.Objects.Version47.Packets {
}
