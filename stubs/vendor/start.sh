#!/bin/bash
# Stand-in for the vendor's site, and the start of the service on it. Into the folder it is given it
# writes: site/ (the Torritix catalogs as cabs made with gcab, the inventory collector, update
# packages that are copies of the DUP stand-in, a driver package, the sample plug-in), machine/ (the
# stand-in machine of stubs/machine, with the site's files listed as signed by the vendor), data/
# (the service's data root) and settings.xml, which points every remote address at the site. Then it
# serves the site on http://127.0.0.1:PORT/ and runs the service until Ctrl+C.
# Run after the build:  bash stubs/vendor/start.sh <folder> [site port, 8000] [service port, 8733]
set -e
out=$(realpath -m "$1"); port=${2:-8000}; service_port=${3:-8733}
repo=$(cd "$(dirname "$0")/../.." && pwd); bin=bin/Debug/net48
site=$out/site; url=http://127.0.0.1:$port
rm -rf "$site" "$out/machine"; mkdir -p "$site/catalog" "$site/pkgs" "$site/drivers/pack/wlan" "$site/drivers/pack/audio" "$site/plugins" "$out/machine" "$out/data"
cp "$repo/stubs/machine/"* "$out/machine/"
cp "$repo/stubs/InventoryCollector/$bin/InventoryCollector.exe" "$site/catalog/InventoryCollector.exe"
cp "$repo/stubs/SamplePlugin/$bin/SamplePlugin.dll" "$site/plugins/"
echo "Dock firmware 1.1.0" > "$site/plugins/DockFirmware.bin"
dup=$repo/stubs/Dup/$bin/Dup.exe; size=$(stat -c %s "$dup"); sha=$(sha256sum "$dup" | cut -c1-64)
trust() { echo "$(sha256sum "$1" | cut -c1-64) Torritix" >> "$out/machine/trusted.txt"; }
cab() { (cd "$(dirname "$1")" && gcab -c -n "$(basename "$1")" "${@:2}"); }
trust "$dup"
echo "BIOS_1.5.0.exe 2" >> "$out/machine/dups.txt"

# component <n> <release id> <name> <version> <file> <type> <device> [attributes]: a package of the site
component() {
    cp "$dup" "$site/pkgs/$5"
    echo "<SoftwareComponent Identifier='00000000-0000-0000-0000-00000000000$1' ReleaseId='$2' Name='$3' VendorVersion='$4' TorritixVersion='A0$1' ReleaseDate='2026-10-0$1' ManifestPath='pkgs/$5' Size='$size' HashValue='$sha' HashAlgorithm='Sha256' ComponentType='$6' Criticality='Recommended' $8><SupportedSystems><SystemId>0A7B</SystemId></SupportedSystems><SupportedDevices>$7</SupportedDevices></SoftwareComponent>"
}
graphics=$(component 4 GFX01 'Graphics Driver' 31.0.101.5000 Graphics_Driver.exe Driver "<Device VendorId='8086' DeviceId='9A49'/>")
requires="<Requires><Identifier>00000000-0000-0000-0000-000000000005</Identifier></Requires>"
cat > "$site/catalog/Catalog.xml" <<XML
<DupCatalogManifest BaseLocation="$url/"><SoftwareComponents>
$(component 1 WLAN01 'Wireless LAN Driver' 23.0.0.1 WLAN_Driver.exe Driver "<Device ComponentId='108431'/>")
$(component 2 AUDIO01 'Audio Driver' 6.0.9300.1 Audio_Driver.exe Driver "<Device ComponentId='104523'/>" | sed "s|</SupportedDevices>|</SupportedDevices>$requires|")
$(component 3 BIOS150 'System BIOS' 1.5.0 BIOS_1.5.0.exe BIOS "<Device ComponentId='159'/>")
$graphics
</SoftwareComponents><Prerequisites><SoftwareComponents>
$(component 5 AUDFW01 'Audio Framework' 1.0.0 Audio_Framework.exe Application "" "Applicability='Catalog'")
</SoftwareComponents></Prerequisites></DupCatalogManifest>
XML
cat > "$site/catalog/CatalogIsv.xml" <<XML
<DupCatalogManifest BaseLocation="$url/"><SoftwareComponents>
$(component 6 AUDISV1 'Audio Driver (ISV certified)' 6.0.9400.1 Audio_Isv.exe Driver "<Device ComponentId='104523'/>")
</SoftwareComponents><Prerequisites><SoftwareComponents/></Prerequisites></DupCatalogManifest>
XML
echo "<CatalogIndex><Catalogs><CatalogIndexEntry FileName='Catalog.cab'><SystemIds><SystemId>0A7B</SystemId></SystemIds></CatalogIndexEntry></Catalogs></CatalogIndex>" > "$site/catalog/CatalogIndex.xml"
echo "<PresedenceCatalog><GreenList><PriorityUpdates/></GreenList><BlackList><DemotedUpdates/></BlackList><HiddenList><MandatoryUpdates>$graphics</MandatoryUpdates></HiddenList></PresedenceCatalog>" > "$site/catalog/PrecedenceCatalog.xml"
for name in Catalog CatalogIsv CatalogIndex PrecedenceCatalog; do cab "$site/catalog/$name.cab" "$name.xml"; done

# The driver package of this system: its manifest and the drivers' folders in a signed cab.
echo "[Version]" > "$site/drivers/pack/wlan/wlan.inf"; echo "[Version]" > "$site/drivers/pack/audio/audio.inf"
cat > "$site/drivers/pack/Manifest.xml" <<XML
<DriverLibraryManifest Timestamp="2026-09-01T10:00:00"><Models><Model>Obviria 7420</Model></Models><DriverReleases>
<ReleaseDriverInfo ReleaseID="W1" DeviceDescription="Wireless LAN Adapter" Path="wlan"><SupportedDevices><Device ComponentId="108431"/></SupportedDevices></ReleaseDriverInfo>
<ReleaseDriverInfo ReleaseID="A1" DeviceDescription="High Definition Audio" Path="audio"><SupportedDevices><Device ComponentId="104523"/></SupportedDevices></ReleaseDriverInfo>
</DriverReleases></DriverLibraryManifest>
XML
(cd "$site/drivers/pack" && gcab -c -n ../0A7B_Drivers.cab Manifest.xml wlan/wlan.inf audio/audio.inf)
trust "$site/drivers/0A7B_Drivers.cab"
cat > "$site/catalog/DriverPackCatalog.xml" <<XML
<DriverLibraryCatalogManifest BaseLocation="127.0.0.1:$port/drivers"><DriverPackages>
<DriverPackage Path="$url/drivers/0A7B_Drivers.cab" ReleaseID="DRVPK01" DriverCabFileName="0A7B_Drivers.cab" TorritixVersion="A00" ReleaseDate="2026-09-01" Size="$(stat -c %s "$site/drivers/0A7B_Drivers.cab")" Md5HashValue="$(md5sum "$site/drivers/0A7B_Drivers.cab" | cut -c1-32)"><SupportedSystems><SystemId>0A7B</SystemId></SupportedSystems></DriverPackage>
</DriverPackages></DriverLibraryCatalogManifest>
XML
cab "$site/catalog/DriverPackCatalog.CAB" DriverPackCatalog.xml
trust "$site/catalog/DriverPackCatalog.CAB"

cat > "$out/settings.xml" <<XML
<Settings>
  <Service><Port>$service_port</Port></Service>
  <ApplicationData><RootPath>$out/data</RootPath></ApplicationData>
  <Settings><InstallDelayInDays>0</InstallDelayInDays></Settings>
  <Catalog>
    <PdkCatalogUri>$url/catalog/Catalog.cab</PdkCatalogUri>
    <IsvCatalogUri>$url/catalog/CatalogIsv.cab</IsvCatalogUri>
    <IndexCatalogUri>$url/catalog/CatalogIndex.cab</IndexCatalogUri>
    <PrecedenceCatalogUri>$url/catalog/PrecedenceCatalog.cab</PrecedenceCatalogUri>
    <InventoryCollectorUri>$url/catalog/InventoryCollector.exe</InventoryCollectorUri>
    <DriverPackCatalogUri>$url/catalog/DriverPackCatalog.CAB</DriverPackCatalogUri>
  </Catalog>
  <Plugin><GlobalPluginPath>$site/plugins</GlobalPluginPath></Plugin>
</Settings>
XML

python3 -m http.server "$port" --bind 127.0.0.1 --directory "$site" > "$out/site.log" 2>&1 &
trap 'kill $!' EXIT
STUBS_MACHINE=$out/machine MONO_IOMAP=all mono "$repo/Torritix.Obviria.Update.Service/$bin/Torritix.Obviria.Update.Service.exe" "$out/settings.xml"
